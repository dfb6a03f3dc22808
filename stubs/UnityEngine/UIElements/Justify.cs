// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): how children are spread along the main axis.
namespace UnityEngine.UIElements
{
    public enum Justify
    {
        Center,
        SpaceBetween
    }
}
