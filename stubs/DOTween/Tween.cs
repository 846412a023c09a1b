// Stand-in for the DOTween library: a tween's timing (duration, ease, loops), its play state and
// its OnComplete callback. DOTween ticks it every frame with Time.deltaTime; it starts playing at
// once, and once complete (or killed) it is dropped from the runner.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        // False once killed or completed.
        internal bool active = true;
        internal bool playing = true;
        internal bool complete;
        private float position;

        /// <summary>Sets the target's value for the eased progress of the given loop.</summary>
        internal abstract void Apply(float progress, int loop);

        internal void Advance(float deltaTime)
        {
            position += deltaTime;
            Goto(position);
        }

        internal void Restart()
        {
            position = 0f;
            playing = true;
            Goto(0f);
        }

        internal void Stop(bool completeFirst)
        {
            if (!active)
            {
                return;
            }
            if (completeFirst && loops != -1)
            {
                Goto(duration * loops);
            }
            active = false;
            playing = false;
        }

        private void Goto(float time)
        {
            int loop;
            float t;
            bool finished = false;
            if (duration <= 0f)
            {
                loop = loops == -1 ? 0 : loops - 1;
                t = 1f;
                finished = loops != -1;
            }
            else
            {
                loop = (int)Math.Floor(time / duration);
                t = (time - loop * duration) / duration;
                if (loops != -1 && loop >= loops)
                {
                    loop = loops - 1;
                    t = 1f;
                    finished = true;
                }
            }
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(EaseCurve.Evaluate(ease, backwards ? 1f - t : t), loopType == LoopType.Incremental ? loop : 0);
            if (finished && !complete)
            {
                complete = true;
                active = false;
                playing = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }
}
