// Stand-in for the DOTween library: controlling and querying a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static bool IsComplete(this Tween t)
        {
            return t.complete;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.playing;
        }

        /// <summary>Resumes a paused tween; a completed or killed one stays as it is.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active)
            {
                t.playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t);
        }
    }
}
