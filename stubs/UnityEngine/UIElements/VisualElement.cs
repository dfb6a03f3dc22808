// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a retained element tree
// with names, classes, inline style and event dispatch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Each element keeps its children, its class list and its callbacks keyed by event type.
    /// SendEvent builds the path from the root to the element. It runs the trickle-down callbacks
    /// going down that path. Then it runs the other callbacks and the default actions going back
    /// up. It stops wherever propagation is stopped.
    /// </summary>
    public enum DisplayStyle
    {
        Flex,
        None
    }

    public struct StyleEnum<T> where T : struct
    {
        public T value;
        /// <summary>Null when the value was never set inline.</summary>
        public StyleKeyword keyword;
        public StyleEnum(T v) { value = v; keyword = StyleKeyword.Undefined; }
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
        /// <summary>
        /// Equality here compares only the value and ignores the keyword, unlike Unity, whose
        /// StyleEnum equality also compares the keyword.
        /// </summary>
        public static bool operator ==(StyleEnum<T> a, T b) => a.value.Equals(b);
        public static bool operator !=(StyleEnum<T> a, T b) => !a.value.Equals(b);
        public override bool Equals(object obj) => obj is StyleEnum<T> other && value.Equals(other.value);
        public override int GetHashCode() => value.GetHashCode();
    }

    /// <summary>The inline style of an element.</summary>
    public partial interface IStyle
    {
        StyleEnum<DisplayStyle> display { get; set; }
    }

    partial class InlineStyle : IStyle
    {
        public StyleEnum<DisplayStyle> display { get; set; }
    }

    public partial class VisualElement
    {
        readonly List<VisualElement> m_Children = new List<VisualElement>();
        readonly List<string> m_Classes = new List<string>();
        readonly Dictionary<Type, List<Delegate>> m_Callbacks = new Dictionary<Type, List<Delegate>>();

        public string name { get; set; }
        public VisualElement parent { get; private set; }
        public IStyle style { get; } = new InlineStyle();

        public int childCount => m_Children.Count;
        public VisualElement this[int index] => m_Children[index];
        public IEnumerable<VisualElement> Children() => m_Children;

        /// <summary>
        /// Children go straight into this element's own list, and childCount, the indexer and Clear
        /// use that same list. In Unity, Add, Insert and those members go through contentContainer
        /// when it is another element.
        /// </summary>
        public void Add(VisualElement child)
        {
            child.RemoveFromHierarchy();
            Insert(m_Children.Count, child);
        }

        public void Insert(int index, VisualElement child)
        {
            child.RemoveFromHierarchy();
            child.parent = this;
            m_Children.Insert(index, child);
        }

        public void Remove(VisualElement child)
        {
            if (m_Children.Remove(child))
                child.parent = null;
        }

        public void RemoveFromHierarchy() => parent?.Remove(this);

        public void Clear()
        {
            foreach (var child in m_Children.ToList())
                Remove(child);
        }

        public IEnumerable<string> GetClasses() => m_Classes;
        public bool ClassListContains(string className) => m_Classes.Contains(className);

        public void AddToClassList(string className)
        {
            if (!m_Classes.Contains(className))
                m_Classes.Add(className);
        }

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback) where TEventType : EventBase
        {
            if (!m_Callbacks.TryGetValue(typeof(TEventType), out var list))
                m_Callbacks[typeof(TEventType)] = list = new List<Delegate>();
            list.Add(callback);
        }

        /// <summary>
        /// Sends the event down from the root to this element (callbacks registered for the
        /// trickle-down phase), then from this element up through its parents (the other callbacks and
        /// the default actions).
        /// </summary>
        public void SendEvent(EventBase evt)
        {
            evt.target ??= this;
            var path = new List<VisualElement>();
            for (VisualElement element = this; element != null; element = element.parent)
                path.Insert(0, element);
            foreach (VisualElement element in path)
            {
                if (evt.isPropagationStopped)
                    return;
                element.Invoke(evt, true);
            }
            for (int i = path.Count - 1; i >= 0 && !evt.isPropagationStopped; i--)
            {
                path[i].Invoke(evt, false);
                if (!evt.isImmediatePropagationStopped)
                    path[i].ExecuteDefaultAction(evt);
            }
        }

        void Invoke(EventBase evt, bool trickleDown)
        {
            evt.currentTarget = this;
            evt.propagationPhase = this == evt.target ? PropagationPhase.AtTarget : trickleDown ? PropagationPhase.TrickleDown : PropagationPhase.BubbleUp;
            evt.OnCurrentTarget(this);
            if (!m_Callbacks.TryGetValue(evt.GetType(), out var list))
                return;
            foreach (var callback in list.ToList())
            {
                if (evt.isImmediatePropagationStopped)
                    return;
                if ((m_TrickleDownCallbacks != null && m_TrickleDownCallbacks.Contains(callback)) == trickleDown)
                    callback.DynamicInvoke(evt);
            }
        }

        protected virtual void ExecuteDefaultAction(EventBase evt) { }

        /// <summary>The element and its descendants, depth first.</summary>
        internal IEnumerable<VisualElement> Descendants()
        {
            yield return this;
            foreach (var child in m_Children)
            {
                foreach (var element in child.Descendants())
                    yield return element;
            }
        }
    }

    public static class UQueryExtensions
    {
        public static T Q<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement =>
            e.Descendants().OfType<T>().FirstOrDefault(x => (name == null || x.name == name) && (className == null || x.ClassListContains(className)));

        public static VisualElement Q(this VisualElement e, string name = null, string className = null) => e.Q<VisualElement>(name, className);
    }

    public class TextElement : VisualElement
    {
        public virtual string text { get; set; } = "";
    }

    public class Label : TextElement
    {
        public Label() { }
        public Label(string text) { this.text = text; }
    }

    public class Button : TextElement
    {
        public event Action clicked;

        public Button() { }
        public Button(Action clickEvent) { clicked += clickEvent; }

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            if (evt is ClickEvent && enabledInHierarchy)
            {
                evt.StopPropagation();
                clicked?.Invoke();
            }
        }
    }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public abstract partial class EventBase
    {
        public VisualElement target { get; set; }
        public VisualElement currentTarget { get; internal set; }
        public bool isPropagationStopped { get; private set; }
        public PropagationPhase propagationPhase { get; internal set; }
        public void StopPropagation() => isPropagationStopped = true;
    }

    public class ClickEvent : EventBase { }
}
