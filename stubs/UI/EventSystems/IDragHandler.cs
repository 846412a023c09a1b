// Stand-in for UnityEngine.EventSystems.IDragHandler: the host calls OnDrag as the event system would.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
