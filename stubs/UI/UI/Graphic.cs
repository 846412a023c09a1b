// Stand-in for UnityEngine.UI.Graphic: the colour and raycast flag of a UI element. Nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }
}
