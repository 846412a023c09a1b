// Stand-in for the engine's Screen: a fixed portrait phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }
    }
}
