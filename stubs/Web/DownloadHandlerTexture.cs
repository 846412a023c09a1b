// Stand-in for Unity's DownloadHandlerTexture: the body decoded as a PNG or JPEG into a Texture2D.
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D decoded;

        /// <summary>readable only matters for reading pixels back on a GPU, so it is not kept.</summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        /// <summary>The decoded image (its width and height are the image's); null before any body.</summary>
        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    decoded = new Texture2D(2, 2);
                    decoded.LoadImage(data);
                }
                return decoded;
            }
        }
    }
}
