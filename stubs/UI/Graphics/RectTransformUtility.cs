// Stand-in for UnityEngine.RectTransformUtility: a plain 2D mapping from screen to rectangle space.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point minus the rectangle's world position; the camera is not used.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }
}
