// Stand-in for the DOTween plugin options namespace: the app only imports the namespace, so it holds one internal
// type to exist.
namespace DG.Tweening.Plugins.Options
{
    internal static class PluginsOptionsNamespace
    {
    }
}
