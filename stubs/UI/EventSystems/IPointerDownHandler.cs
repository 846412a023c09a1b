// Stand-in for UnityEngine.EventSystems.IPointerDownHandler: the host calls OnPointerDown as the event system would.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
