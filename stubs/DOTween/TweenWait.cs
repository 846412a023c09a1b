// Stand-in for the DOTween library: what WaitForCompletion returns; a coroutine yielding it waits
// until the tween completes or is killed.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenWait : YieldInstruction
    {
        private readonly Tween tween;

        internal TweenWait(Tween tween)
        {
            this.tween = tween;
        }

        internal override bool KeepWaiting
        {
            get { return tween.active && !tween.complete; }
        }
    }
}
