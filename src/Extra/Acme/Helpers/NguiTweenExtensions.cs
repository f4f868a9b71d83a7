/*
 * Each tween reads and writes the widget through getter and setter lambdas, so it starts from the
 * widget's value when the tween runs and overrides any other change made meanwhile.
 */
using DG.Tweening;
using Plugins.Extensions.NGUI.Scripts.Internal;
using UnityEngine;

namespace Extra.Acme.Helpers
{
    /// <summary>
    /// DOTween shortcuts for NGUI widgets, which DOTween has none of.
    /// </summary>
    public static class NguiTweenExtensions
    {
        public static Tweener DOAlpha(this UIWidget widget, float endValue, float duration)
        {
            return DOTween.To(() => widget.alpha, x => widget.alpha = x, endValue, duration);
        }

        public static Tweener DOColor(this UIWidget widget, Color endValue, float duration)
        {
            // The colour tween moves all four channels, alpha included.
            return DOTween.To(() => widget.color, x => widget.color = x, endValue, duration);
        }
    }
}
