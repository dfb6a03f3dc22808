// Stand-in for the Unity engine's UI Toolkit events (host program, not rebuilt): pointer, wheel,
// keyboard, focus and value-change events with the values the project reads.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    [System.Flags]
    public enum EventModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8
    }

    public enum MouseButton
    {
        LeftMouse = 0,
        RightMouse = 1,
        MiddleMouse = 2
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
        int pointerId { get; }
        int button { get; }
        EventModifiers modifiers { get; }
        Vector3 position { get; }
        Vector3 localPosition { get; }
        Vector3 deltaPosition { get; }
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
        public EventModifiers modifiers { get; set; }
    }

    public class FocusOutEvent : EventBase { }

    public class ChangeEvent<T> : EventBase
    {
        public T previousValue { get; private set; }
        public T newValue { get; private set; }

        public static ChangeEvent<T> GetPooled(T previousValue, T newValue) =>
            new ChangeEvent<T> { previousValue = previousValue, newValue = newValue };
    }

    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
        void SetValueWithoutNotify(T newValue);
    }

    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (!(control is VisualElement element))
                return false;
            element.RegisterCallback(callback);
            return true;
        }

        public static bool UnregisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (!(control is VisualElement element))
                return false;
            element.UnregisterCallback(callback);
            return true;
        }
    }

    /// <summary>A field holding a value; a changed value is announced with a ChangeEvent.</summary>
    public class BaseField<TValueType> : VisualElement, INotifyValueChanged<TValueType>
    {
        TValueType m_Value;

        public string label { get; set; }

        public virtual TValueType value
        {
            get => m_Value;
            set
            {
                if (EqualityComparer<TValueType>.Default.Equals(m_Value, value))
                    return;
                TValueType previous = m_Value;
                SetValueWithoutNotify(value);
                SendEvent(ChangeEvent<TValueType>.GetPooled(previous, m_Value));
            }
        }

        public virtual void SetValueWithoutNotify(TValueType newValue) => m_Value = newValue;
    }
}
