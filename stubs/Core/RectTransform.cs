// Stand-in for the engine's RectTransform: anchors sit at the parent's centre, so anchoredPosition is
// the local x/y, and the rect is sizeDelta around a centred pivot.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect
        {
            get { return new Rect(-0.5f * sizeDelta.x, -0.5f * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is RectTransform rt)
            {
                sizeDelta = rt.sizeDelta;
            }
        }
    }
}
