// Stand-in for UnityEngine.UI.CanvasScaler: a component marker; the code only reaches its transform.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
    }
}
