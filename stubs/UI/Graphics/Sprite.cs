// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot. Nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot in pixels from the rect's bottom left corner, as Unity reports it.
        /// </summary>
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot is normalised (0..1 of the rect); 100 pixels per unit when not given.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }
}
