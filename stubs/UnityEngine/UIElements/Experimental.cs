// Stand-in for the Unity engine's experimental UI Toolkit namespace (host program, not rebuilt),
// which project files import without calling its members: one type keeps the namespace.
namespace UnityEngine.UIElements.Experimental
{
    public static class Easing { }
}
