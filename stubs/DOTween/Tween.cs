// Stand-in for DOTween: Tween, Tweener, TweenCallback and RotateMode (a tween moves one value linearly on the engine stand-in's clock).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal float elapsed;
        internal bool active = true;
        internal TweenCallback onComplete;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        /// <summary>Sets the target's value at the given position, 0 (start) to 1 (end).</summary>
        internal abstract void Apply(float position);
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration) : base(target, duration) { }
    }
}
