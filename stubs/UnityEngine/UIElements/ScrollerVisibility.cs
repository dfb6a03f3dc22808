// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): when a scroll view shows its scroll bars.
namespace UnityEngine.UIElements
{
    public enum ScrollerVisibility
    {
        Hidden
    }
}
