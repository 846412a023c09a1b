// Stand-in for the DOTween library: the callback type of OnComplete.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
