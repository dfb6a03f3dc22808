// Stand-in for the Unity engine's UI Toolkit events (host program, not rebuilt): pointer, wheel,
// keyboard, focus and value-change events with the values the project reads.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    [System.Flags]
    public enum EventModifiers
    {
        None = 0,
        Control = 2
    }

    public enum MouseButton
    {
        LeftMouse = 0,
        RightMouse = 1
    }

    public abstract partial class EventBase
    {
        public bool isImmediatePropagationStopped { get; private set; }

        /// <summary>The pointer position in panel space when the event was sent.</summary>
        public Vector2 originalMousePosition { get; set; }

        /// <summary>Called as the event reaches each element on its way.</summary>
        internal virtual void OnCurrentTarget(VisualElement element) { }

        /// <summary>Stops the event here: no further callback, on this element or any other, gets it.</summary>
        public void StopImmediatePropagation()
        {
            isImmediatePropagationStopped = true;
            StopPropagation();
        }
    }

    public interface IPointerEvent
    {
        int button { get; }
        EventModifiers modifiers { get; }
        int clickCount { get; }
    }

    /// <summary>A pointer event; localPosition is set relative to each element it reaches.</summary>
    public abstract class PointerEventBase : EventBase, IPointerEvent
    {
        public int pointerId { get; set; }
        public int button { get; set; }
        public EventModifiers modifiers { get; set; }
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 deltaPosition { get; set; }
        public int clickCount { get; set; }

        public bool ctrlKey => (modifiers & EventModifiers.Control) != 0;

        internal override void OnCurrentTarget(VisualElement element) => localPosition = element.WorldToLocal(position);
    }

    public class PointerDownEvent : PointerEventBase { }
    public class PointerMoveEvent : PointerEventBase { }
    public class PointerUpEvent : PointerEventBase { }

    public class WheelEvent : EventBase
    {
        public Vector2 mousePosition { get; set; }
        public Vector3 delta { get; set; }
    }

    public class KeyDownEvent : EventBase
    {
        public KeyCode keyCode { get; set; }
    }

    public class FocusOutEvent : EventBase { }
}
