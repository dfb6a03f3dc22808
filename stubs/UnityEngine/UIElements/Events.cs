// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): pointer events.
namespace UnityEngine.UIElements
{
    /// <summary>A pointer button pressed over an element.</summary>
    public class PointerDownEvent : EventBase { }
}
