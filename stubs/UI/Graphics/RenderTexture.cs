// Stand-in for UnityEngine.RenderTexture: a render target that keeps no pixels; RenderTexture.active
// is cleared by StandIn.Engine.Reset.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        static RenderTexture()
        {
            StandIn.Engine.OnReset += () => s_Active = null;
        }

        public RenderTexture(int width, int height, int depth)
        {
            SetSize(width, height);
        }

        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }

        public void DiscardContents()
        {
            // No pixels are kept, so there is nothing to discard.
        }

        public void Release()
        {
            // No pixels are kept, so there is nothing to free.
        }
    }
}
