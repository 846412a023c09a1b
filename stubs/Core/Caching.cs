// Stand-in for the engine's Caching: there is no bundle download cache here, so clearing always succeeds.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ClearCache()
        {
            return true;
        }
    }
}
