// Stand-in for UnityEngine.Sprite: a rectangle of a texture. Nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot is not kept (nothing reads it); 100 pixels per unit when not given.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }
}
