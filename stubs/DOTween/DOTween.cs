// Stand-in for the DOTween library: the tween runner. Every frame (StandIn.Engine.OnFrame) it
// advances the playing tweens by Time.deltaTime, so Time.timeScale 0 freezes them; a tween whose
// target object was destroyed is killed. Engine.OnReset drops every tween.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.OnFrame += Tick;
            Engine.OnReset += () =>
            {
                foreach (Tween tween in tweens)
                {
                    tween.Stop(false);
                }
                tweens.Clear();
            };
        }

        /// <summary>Kills every tween started on that target; with complete, each first jumps to its end.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && Equals(tween.target, targetOrId))
                {
                    tween.Stop(complete);
                    count++;
                }
            }
            tweens.RemoveAll(tween => !tween.active);
            return count;
        }

        internal static int Restart(object target)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && Equals(tween.target, target))
                {
                    tween.Restart();
                    count++;
                }
            }
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        private static void Tick()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || !tween.playing)
                {
                    continue;
                }
                if (tween.target is UnityEngine.Object targetObject && targetObject == null)
                {
                    tween.Stop(false);
                    continue;
                }
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    tween.Stop(false);
                }
            }
            tweens.RemoveAll(tween => !tween.active);
        }
    }
}
