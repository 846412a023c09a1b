// Stand-in for the DOTween Pro namespace: the app only imports the namespace, so it holds one internal
// type to exist.
namespace DG.DOTweenPro
{
    internal static class DOTweenProNamespace
    {
    }
}
