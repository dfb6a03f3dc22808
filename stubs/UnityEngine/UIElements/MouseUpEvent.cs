// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a mouse button released
// over an element.
namespace UnityEngine.UIElements
{
    public class MouseUpEvent : EventBase { }
}
