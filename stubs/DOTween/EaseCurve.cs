// Stand-in for the DOTween library: evaluates the ease curves.
namespace DG.Tweening
{
    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBounce:
                    return OutBounce(t);
                // Every other ease gets OutQuad here; DOTween gives each ease its own curve.
                default:
                    return -t * (t - 2f);
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
