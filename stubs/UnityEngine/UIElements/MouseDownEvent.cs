// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a mouse button pressed
// over an element.
namespace UnityEngine.UIElements
{
    public class MouseDownEvent : EventBase
    {
        /// <summary>0 is the left button, 1 the right one.</summary>
        public int button { get; set; }
        public Vector2 mousePosition { get; set; }
    }
}
