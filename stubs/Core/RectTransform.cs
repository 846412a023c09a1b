// Stand-in for the engine's RectTransform: anchors sit at the parent's centre, so anchoredPosition is
// the local x/y, and the rect is sizeDelta around the pivot.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Rect rect
        {
            get
            {
                return new Rect(-pivotValue.x * sizeDeltaValue.x, -pivotValue.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y);
            }
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is RectTransform rt)
            {
                sizeDeltaValue = rt.sizeDeltaValue;
                pivotValue = rt.pivotValue;
            }
        }
    }
}
