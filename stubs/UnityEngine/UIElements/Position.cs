// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): how an element is placed.
namespace UnityEngine.UIElements
{
    public enum Position
    {
        Relative,
        Absolute
    }
}
