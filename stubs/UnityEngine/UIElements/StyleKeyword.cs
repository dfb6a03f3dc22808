// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the keyword values of a style property.
namespace UnityEngine.UIElements
{
    public enum StyleKeyword
    {
        Undefined,
        Null,
        Auto
    }
}
