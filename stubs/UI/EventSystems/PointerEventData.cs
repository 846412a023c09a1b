// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer's move since the last event,
// filled in by the host.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>
        /// Screen pixels moved since the last event.
        /// </summary>
        public Vector2 delta;
    }
}
