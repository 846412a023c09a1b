// Stand-in for UnityEngine.EventSystems.IEndDragHandler: the host calls OnEndDrag as the event system would.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
