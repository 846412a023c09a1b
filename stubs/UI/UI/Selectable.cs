// Stand-in for UnityEngine.UI.Selectable: the interactable flag of a control.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }
}
