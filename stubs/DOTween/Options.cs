// Stand-in for DOTween: the plug-in options of the tweens that the shortcuts make.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        internal bool snapping;
    }

    public struct FloatOptions
    {
    }

    public struct QuaternionOptions
    {
        internal RotateMode rotateMode;
    }
}
