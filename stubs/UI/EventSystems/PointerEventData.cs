// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer's screen position and its move
// since the last event, filled in by the host.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;

        /// <summary>
        /// Screen pixels moved since the last event.
        /// </summary>
        public Vector2 delta;
    }
}
