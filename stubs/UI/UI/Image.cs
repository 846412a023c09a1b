// Stand-in for UnityEngine.UI.Image: holds its sprite; SetNativeSize sizes the rect from the sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        /// <summary>
        /// A canvas's reference pixels per unit, Unity's default.
        /// </summary>
        private const float ReferencePixelsPerUnit = 100f;

        public Sprite sprite;

        /// <summary>
        /// Sets the rect's size to the sprite's pixel size (scaled by its pixels per unit, as
        /// Unity does); nothing happens without a sprite.
        /// </summary>
        public void SetNativeSize()
        {
            RectTransform rectTransform = transform as RectTransform;
            if (sprite == null || rectTransform == null)
            {
                return;
            }
            float scale = ReferencePixelsPerUnit / sprite.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }
}
