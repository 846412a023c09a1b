// Stand-in for UnityEngine.ImageConversion: decodes PNG and JPEG data with StbImageSharp so the
// texture takes the image's real width and height.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>
        /// True when the data is a PNG or JPEG image that decodes; the texture then has its size.
        /// Other or broken data gives false and leaves the texture as it was.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (tex == null)
            {
                throw new ArgumentNullException("tex");
            }
            if (!IsPng(data) && !IsJpeg(data))
            {
                return false;
            }
            try
            {
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                tex.SetSize(image.Width, image.Height);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("LoadImage: " + e.Message);
                return false;
            }
        }

        private static bool IsPng(byte[] data)
        {
            return data != null && data.Length > 8 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47;
        }

        private static bool IsJpeg(byte[] data)
        {
            return data != null && data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8;
        }
    }
}
