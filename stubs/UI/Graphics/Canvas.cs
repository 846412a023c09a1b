// Stand-in for UnityEngine.Canvas: holds the camera, scale factor and sorting override. Nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public bool overrideSorting;
    }
}
