// Stand-in for the engine's RuntimePlatform (this host reports WindowsPlayer).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2
    }
}
