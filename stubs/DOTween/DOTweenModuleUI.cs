// Stand-in for DOTween: the UI shortcuts (DOTweenModuleUI) that src calls, on RectTransform and CanvasGroup.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween made here reads its start value as soon as the shortcut is called, because
    /// TweenerCore calls the getter in its constructor. DOTween reads the start value only when the
    /// tween begins playing.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, new VectorOptions { snapping = snapping }, Vector2Plugin.Instance);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var start = target.anchoredPosition;
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
                new Vector2(endValue, start.y), duration, new VectorOptions { snapping = snapping }, Vector2Plugin.Instance);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var start = target.anchoredPosition;
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y),
                new Vector2(start.x, endValue), duration, new VectorOptions { snapping = snapping }, Vector2Plugin.Instance);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, v => target.alpha = v,
                endValue, duration, new FloatOptions(), FloatPlugin.Instance);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.sizeDelta, v => target.sizeDelta = v,
                endValue, duration, new VectorOptions { snapping = snapping }, Vector2Plugin.Instance);
        }
    }
}
