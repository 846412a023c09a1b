// Stand-in for UnityEngine.UI.ScrollRect: its content and the directions a user may scroll.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
    }
}
