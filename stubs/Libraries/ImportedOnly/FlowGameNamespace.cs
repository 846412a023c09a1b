// Stand-in for the tower game engine's flow library: the app only imports its namespace, so it
// holds one internal type to exist.
namespace TowerGameEngine.FlowGame
{
    internal static class FlowGameNamespace
    {
    }
}
