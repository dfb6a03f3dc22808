// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the directions a scroll view scrolls in.
namespace UnityEngine.UIElements
{
    public enum ScrollViewMode
    {
        Vertical
    }
}
