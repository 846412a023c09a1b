// Stand-in for the DOTween library: a tween that drives one value of its target from the value it
// had when the tween was made.
using System;

namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        private readonly Action<float, int> setter;

        internal Tweener(object target, float duration, Action<float, int> setter)
        {
            this.target = target;
            this.duration = duration;
            this.setter = setter;
        }

        internal override void Apply(float progress, int loop)
        {
            setter(progress, loop);
        }
    }
}
