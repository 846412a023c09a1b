// Stand-in for the tower game engine's service library: the app only imports its namespace, so
// it holds one internal type to exist.
namespace TowerGameEngine.Service
{
    internal static class ServiceNamespace
    {
    }
}
