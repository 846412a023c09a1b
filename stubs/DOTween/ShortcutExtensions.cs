// Stand-in for the DOTween library: the Transform and Component shortcuts. Each tween starts from
// the target's current value and is killed when the target is destroyed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static readonly System.Random random = new System.Random();

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return Vector(target, duration, start, endValue - start, value => target.position = value);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.position.y;
            float change = endValue - start;
            return DOTween.Add(new Tweener(target, duration, (progress, loop) =>
            {
                Vector3 position = target.position;
                position.y = start + change * (loop + progress);
                target.position = position;
            }));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            return Vector(target, duration, start, endValue - start,
                value => target.localPosition = snapping ? Round(value) : value);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return Vector(target, duration, start, endValue - start, value => target.localScale = value);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Tweens the world Euler angles the shortest way, never more than 180 degrees per axis.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.eulerAngles;
            return Vector(target, duration, start, AngleChange(start, endValue), value => target.eulerAngles = value);
        }

        /// <summary>Tweens the local Euler angles the shortest way, never more than 180 degrees per axis.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localEulerAngles;
            return Vector(target, duration, start, AngleChange(start, endValue), value => target.localEulerAngles = value);
        }

        /// <summary>
        /// Shakes the position around where it is: about vibrato random offsets per second, up to
        /// strength, each turned from the last by 180 ± randomness degrees, fading out, and back at
        /// the start at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90)
        {
            Vector3 start = target.position;
            int steps = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[steps + 1];
            double angle = random.NextDouble() * 2 * Math.PI;
            for (int i = 1; i < steps; i++)
            {
                float amount = 1f - (float)i / steps;
                offsets[i] = new Vector3((float)Math.Cos(angle) * strength.x, (float)Math.Sin(angle) * strength.y,
                    (float)(random.NextDouble() * 2 - 1) * strength.z) * amount;
                angle += Math.PI + (random.NextDouble() * 2 - 1) * randomness * Math.PI / 180;
            }
            Tweener tween = DOTween.Add(new Tweener(target, duration, (progress, loop) =>
            {
                float place = Mathf.Clamp01(progress) * steps;
                int step = Math.Min((int)place, steps - 1);
                Vector3 offset = Vector3.Lerp(offsets[step], offsets[step + 1], place - step);
                target.position = start + offset;
            }));
            return tween.SetEase(Ease.Linear);
        }

        /// <summary>
        /// Pushes the position towards punch and springs back vibrato times, dying out and ending
        /// where it started; elasticity (0 to 1) is how far it swings past the start.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1)
        {
            Vector3 start = target.position;
            Tweener tween = DOTween.Add(new Tweener(target, duration, (progress, loop) =>
                target.position = start + punch * Punch(progress, vibrato, elasticity)));
            return tween.SetEase(Ease.Linear);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1)
        {
            Vector3 start = target.localScale;
            Tweener tween = DOTween.Add(new Tweener(target, duration, (progress, loop) =>
                target.localScale = start + punch * Punch(progress, vibrato, elasticity)));
            return tween.SetEase(Ease.Linear);
        }

        /// <summary>Restarts, from their start values, the running tweens of this target.</summary>
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            return DOTween.Restart(target);
        }

        /// <summary>Kills the tweens of this target; with complete, each first jumps to its end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener Vector(object target, float duration, Vector3 start, Vector3 change, Action<Vector3> set)
        {
            return DOTween.Add(new Tweener(target, duration, (progress, loop) => set(start + change * (loop + progress))));
        }

        private static Vector3 AngleChange(Vector3 start, Vector3 end)
        {
            Vector3 change = end - start;
            return new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
        }

        private static float Shortest(float degrees)
        {
            float result = degrees % 360f;
            if (result > 180f)
            {
                result -= 360f;
            }
            else if (result <= -180f)
            {
                result += 360f;
            }
            return result;
        }

        private static float Punch(float progress, int vibrato, float elasticity)
        {
            float swing = (float)Math.Sin(progress * Math.PI * Math.Max(1, vibrato));
            if (swing < 0f)
            {
                swing *= elasticity;
            }
            return swing * (1f - progress);
        }

        private static Vector3 Round(Vector3 value)
        {
            return new Vector3((float)Math.Round(value.x), (float)Math.Round(value.y), (float)Math.Round(value.z));
        }
    }
}
