// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a key pressed while an
// element has the focus.
namespace UnityEngine.UIElements
{
    public class KeyDownEvent : EventBase
    {
        public KeyCode keyCode { get; set; }
    }
}
