// Stand-in for the DOTween library: the ease curves the app uses, and OutQuad, the default of
// every tween.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear = 1,
        OutQuad = 6,
        OutBounce = 27
    }
}
