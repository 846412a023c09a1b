// Stand-in for the DOTween plugins namespace: the app only imports the namespace, so it holds one internal
// type to exist.
namespace DG.Tweening.Plugins
{
    internal static class PluginsNamespace
    {
    }
}
