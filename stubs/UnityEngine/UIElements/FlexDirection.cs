// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the direction an element lays out its children.
namespace UnityEngine.UIElements
{
    public enum FlexDirection
    {
        Column,
        Row
    }
}
