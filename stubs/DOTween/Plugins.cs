// Stand-in for DOTween: the plug-ins that work out a tween's value (linear; a vector's snapping rounds to whole numbers).
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    internal abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        /// <summary>The value at position t (0 to 1); at 1 exactly the end value.</summary>
        internal abstract T1 Evaluate(TPlugOptions options, T1 start, T2 end, float t);
    }
}

namespace DG.Tweening.Plugins
{
    internal sealed class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float Evaluate(FloatOptions options, float start, float end, float t)
        {
            return t >= 1 ? end : start + (end - start) * t;
        }
    }

    internal sealed class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 Evaluate(VectorOptions options, Vector2 start, Vector2 end, float t)
        {
            var v = t >= 1 ? end : Vector2.LerpUnclamped(start, end, t);
            return options.snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
        }
    }

    internal sealed class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 Evaluate(VectorOptions options, Vector3 start, Vector3 end, float t)
        {
            var v = t >= 1 ? end : Vector3.LerpUnclamped(start, end, t);
            return options.snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }

    // The end value is in Euler angles. Fast takes the shortest way, FastBeyond360 turns through the angles as given,
    // the AxisAdd modes add the rotation to the start (WorldAxisAdd in the parent's space).
    internal sealed class QuaternionPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        internal override Quaternion Evaluate(QuaternionOptions options, Quaternion start, Vector3 end, float t)
        {
            if (t > 1) t = 1;
            switch (options.rotateMode)
            {
                case RotateMode.FastBeyond360:
                    return Quaternion.Euler(t >= 1 ? end : Vector3.LerpUnclamped(start.eulerAngles, end, t));
                case RotateMode.LocalAxisAdd:
                    return start * Quaternion.Euler(end * t);
                case RotateMode.WorldAxisAdd:
                    return Quaternion.Euler(end * t) * start;
                default:
                    return t >= 1 ? Quaternion.Euler(end) : Quaternion.SlerpUnclamped(start, Quaternion.Euler(end), t);
            }
        }
    }
}
