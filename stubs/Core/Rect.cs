// Stand-in for the engine's Rect (x, y, width, height value type).
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 position
        {
            get { return new Vector2(x, y); }
            set
            {
                x = value.x;
                y = value.y;
            }
        }

        /// <summary>
        /// With a negative width this returns x + width; Unity's xMin is always x, and its Contains
        /// rejects every point of such an inverted rect.
        /// </summary>
        public float xMin
        {
            get { return System.Math.Min(x, x + width); }
        }

        public float xMax
        {
            get { return System.Math.Max(x, x + width); }
        }

        public float yMin
        {
            get { return System.Math.Min(y, y + height); }
        }

        public float yMax
        {
            get { return System.Math.Max(y, y + height); }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")";
        }
    }
}
