// Stand-in for the DOTween library: how a looping tween starts its next loop.
namespace DG.Tweening
{
    public enum LoopType
    {
        // Jump back to the start value.
        Restart,
        // Play backwards to the start value, then forwards again.
        Yoyo,
        // Go on from the end value, adding the change once more each loop.
        Incremental
    }
}
