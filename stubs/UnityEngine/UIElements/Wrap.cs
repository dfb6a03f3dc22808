// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): whether children wrap onto new lines.
namespace UnityEngine.UIElements
{
    public enum Wrap
    {
        Wrap
    }
}
