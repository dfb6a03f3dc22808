// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): how many items of a collection view can be selected.
namespace UnityEngine.UIElements
{
    public enum SelectionType
    {
        None,
        Single,
        Multiple
    }
}
