// Stand-in for the DOTween library's UI module: the Slider shortcut.
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>Tweens slider.value from its current value to endValue.</summary>
        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            float start = target.value;
            float change = endValue - start;
            return DOTween.Add(new Tweener(target, duration, (progress, loop) =>
            {
                target.value = start + change * (loop + progress);
            }));
        }
    }
}
