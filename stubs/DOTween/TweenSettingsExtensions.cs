// Stand-in for DOTween: TweenSettingsExtensions.OnComplete, the callback run once when a tween reaches its end.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onComplete = action;
            return t;
        }
    }
}
