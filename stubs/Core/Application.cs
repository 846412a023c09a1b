// Stand-in for the engine's Application: data folder and reachability from the host, a fixed
// Windows player platform; Quit only raises Engine.QuitRequested.
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }
}
