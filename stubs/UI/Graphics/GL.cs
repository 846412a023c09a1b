// Stand-in for UnityEngine.GL: nothing is drawn, so clearing the render target does nothing.
namespace UnityEngine
{
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            // No render target holds pixels here.
        }
    }
}
