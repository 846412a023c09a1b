// Stand-in for UnityEngine.EventSystems.IPointerUpHandler: the host calls OnPointerUp as the event system would.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
