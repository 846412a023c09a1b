// Stand-in for UnityEngine.Texture2D: a texture whose size ImageConversion.LoadImage sets from the image.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            SetSize(width, height);
        }
    }
}
