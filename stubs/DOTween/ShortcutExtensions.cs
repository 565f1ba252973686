// Stand-in for DOTween: the Transform shortcuts (ShortcutExtensions) that src calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// The start position and rotation are read when the shortcut is called; DOTween reads them
    /// only when the tween begins playing.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var start = target.localPosition;
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localPosition,
                v => { var p = target.localPosition; target.localPosition = new Vector3(v.x, p.y, p.z); },
                new Vector3(endValue, start.y, start.z), duration, new VectorOptions { snapping = snapping }, Vector3Plugin.Instance);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var start = target.localPosition;
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localPosition,
                v => { var p = target.localPosition; target.localPosition = new Vector3(p.x, v.y, p.z); },
                new Vector3(start.x, endValue, start.z), duration, new VectorOptions { snapping = snapping }, Vector3Plugin.Instance);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.localRotation, v => target.localRotation = v,
                endValue, duration, new QuaternionOptions { rotateMode = mode }, QuaternionPlugin.Instance);
        }
    }
}
