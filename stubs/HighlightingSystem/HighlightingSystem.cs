// Stand-in for HighlightingSystem: src only imports the namespace (`using HighlightingSystem;`), so it holds one placeholder.
namespace HighlightingSystem
{
    internal static class Placeholder
    {
    }
}
