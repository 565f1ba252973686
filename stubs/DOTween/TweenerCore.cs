// Stand-in for DOTween: TweenerCore, the tween of one value from its start (read at creation) to its end value.
using System;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal readonly T1 startValue;
        internal readonly T2 endValue;
        internal readonly TPlugOptions plugOptions;
        readonly Action<T1> setter;
        readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration,
            TPlugOptions options, ABSTweenPlugin<T1, T2, TPlugOptions> plugin) : base(target, duration)
        {
            startValue = getter();
            this.endValue = endValue;
            this.setter = setter;
            plugOptions = options;
            this.plugin = plugin;
            TweenManager.Add(this);
        }

        internal override void Apply(float position)
        {
            // The position reaches the plug-in unchanged, so no ease is applied; DOTween eases by
            // default, with OutQuad.
            setter(plugin.Evaluate(plugOptions, startValue, endValue, position));
        }
    }
}
