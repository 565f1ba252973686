// Stand-in for DOTween: the bare namespace DG, which src imports (`using DG;`) without using anything of it.
namespace DG
{
    internal static class StandIn
    {
        internal const string Library = "DOTween 1.2 (headless stand-in)";
    }
}
