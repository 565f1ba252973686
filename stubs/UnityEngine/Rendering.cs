// Stand-in for the Unity engine: the UnityEngine.Rendering namespace, which the code imports (GlobalClass.cs) without using a type of it (headless).
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
