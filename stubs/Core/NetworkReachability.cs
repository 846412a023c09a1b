// Stand-in for the engine's NetworkReachability (answered from Engine.Online).
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }
}
