// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the element members the
// builder's controls use beyond the tree itself: tooltip, class toggling, enabled state, the panel
// it shows in, its transform, and its resolved size (always zero) and colours.
using System;
using System.Linq;

namespace UnityEngine.UIElements
{
    public partial class VisualElement
    {
        readonly ITransform m_Transform = new ElementTransform();

        public string tooltip { get; set; } = "";
        public object userData { get; set; }
        public bool enabledSelf { get; private set; } = true;
        public bool enabledInHierarchy => enabledSelf && (parent == null || parent.enabledInHierarchy);
        public ITransform transform => m_Transform;
        public IResolvedStyle resolvedStyle => new ResolvedStyle(this);

        /// <summary>The element children go to; a plain element holds them itself.</summary>
        public virtual VisualElement contentContainer => this;

        /// <summary>The panel of the host's documents, for an element under its root; otherwise null.</summary>
        public IPanel panel
        {
            get
            {
                VisualElement root = this;
                while (root.parent != null)
                    root = root.parent;
                return root == UIDocument.PanelRoot ? RuntimePanel.Instance : null;
            }
        }

        public void SetEnabled(bool value) => enabledSelf = value;

        /// <summary>Whether the element is this one or below it.</summary>
        public bool Contains(VisualElement child)
        {
            for (; child != null; child = child.parent)
            {
                if (child == this)
                    return true;
            }
            return false;
        }

        public void RemoveFromClassList(string className) => m_Classes.Remove(className);

        public void ToggleInClassList(string className)
        {
            if (!m_Classes.Remove(className))
                m_Classes.Add(className);
        }

        public void EnableInClassList(string className, bool enable)
        {
            if (enable)
                AddToClassList(className);
            else
                RemoveFromClassList(className);
        }

        public void UnregisterCallback<TEventType>(EventCallback<TEventType> callback) where TEventType : EventBase
        {
            if (m_Callbacks.TryGetValue(typeof(TEventType), out var list))
                list.Remove(callback);
        }

        sealed class ElementTransform : ITransform
        {
            public Vector3 position { get; set; } = Vector3.zero;
            public Quaternion rotation { get; set; } = Quaternion.identity;
            public Vector3 scale { get; set; } = Vector3.one;
        }

        sealed class ResolvedStyle : IResolvedStyle
        {
            readonly VisualElement m_Element;

            public ResolvedStyle(VisualElement element) { m_Element = element; }

            public float width => 0f;
            public float height => 0f;

            /// <summary>The inline colour, else the style sheets'; clear when neither has one.</summary>
            public Color backgroundColor => m_Element.style.backgroundColor.keyword != StyleKeyword.Null ? m_Element.style.backgroundColor.value
                : TryParseColor(m_Element.SheetValue("background-color"), out Color color) ? color : default;

            /// <summary>The text colour from the style sheets, else the parent's, as it inherits; black at the top.</summary>
            public Color color => TryParseColor(m_Element.SheetValue("color"), out Color color) ? color : m_Element.parent?.resolvedStyle.color ?? Color.black;
        }
    }

    /// <summary>The transform of an element: a move, turn and scale on top of its layout.</summary>
    public interface ITransform
    {
        Vector3 position { get; set; }
        Quaternion rotation { get; set; }
        Vector3 scale { get; set; }
    }

    /// <summary>The style values that layout computed for an element.</summary>
    public interface IResolvedStyle
    {
        float width { get; }
        float height { get; }
        Color backgroundColor { get; }
        Color color { get; }
    }
}
