// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): an element's geometry
// from its inline style (left, top, width, height, scale about the top-left corner), focus,
// pointer capture, enabled state, style sheets and repaint requests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public enum TrickleDown
    {
        NoTrickleDown,
        TrickleDown
    }

    public interface ITransform
    {
        Vector3 scale { get; set; }
    }

    class ElementTransform : ITransform
    {
        public Vector3 scale { get; set; } = Vector3.one;
    }

    public class StyleSheet : ScriptableObject { }

    public struct VisualElementStyleSheetSet
    {
        readonly List<StyleSheet> m_Sheets;

        internal VisualElementStyleSheetSet(List<StyleSheet> sheets) { m_Sheets = sheets; }

        public void Add(StyleSheet styleSheet) => m_Sheets.Add(styleSheet);
        public int count => m_Sheets.Count;
    }

    public partial class VisualElement
    {
        static readonly Dictionary<int, VisualElement> s_PointerCaptures = new Dictionary<int, VisualElement>();
        readonly List<StyleSheet> m_StyleSheets = new List<StyleSheet>();
        bool m_EnabledSelf = true;

        /// <summary>The element that has keyboard focus, if any.</summary>
        public static VisualElement focusedElement { get; private set; }

        public ITransform transform { get; } = new ElementTransform();
        public VisualElementStyleSheetSet styleSheets => new VisualElementStyleSheetSet(m_StyleSheets);
        public bool focusable { get; set; }
        public bool delegatesFocus { get; set; }
        public string tooltip { get; set; }

        /// <summary>Called with a fresh context each time the host paints an element marked dirty.</summary>
        public Action<MeshGenerationContext> generateVisualContent;

        /// <summary>True after MarkDirtyRepaint until the host paints the element.</summary>
        public bool isDirtyRepaint { get; internal set; }

        /// <summary>The position and size in the parent's space, from the inline style (unset values are 0).</summary>
        public Rect layout => new Rect(Pixels(style.left), Pixels(style.top), Pixels(style.width), Pixels(style.height));

        public Rect worldBound
        {
            get
            {
                Vector2 min = LocalToWorld(Vector2.zero);
                Vector2 max = LocalToWorld(new Vector2(layout.width, layout.height));
                return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
            }
        }

        static float Pixels(StyleLength length) => length.keyword == StyleKeyword.Undefined ? length.value.value : 0f;

        public Vector2 LocalToWorld(Vector2 point)
        {
            Vector3 scale = transform.scale;
            Vector2 inParent = layout.position + new Vector2(point.x * scale.x, point.y * scale.y);
            return parent == null ? inParent : parent.LocalToWorld(inParent);
        }

        public Vector2 WorldToLocal(Vector2 point)
        {
            Vector2 inParent = (parent == null ? point : parent.WorldToLocal(point)) - layout.position;
            Vector3 scale = transform.scale;
            return new Vector2(inParent.x / scale.x, inParent.y / scale.y);
        }

        public void RemoveFromClassList(string className) => m_Classes.Remove(className);

        public int IndexOf(VisualElement element) => m_Children.IndexOf(element);

        public bool ContainsPoint(Vector2 localPoint) => new Rect(0f, 0f, layout.width, layout.height).Contains(localPoint);

        public void MarkDirtyRepaint() => isDirtyRepaint = true;

        public bool enabledSelf => m_EnabledSelf;
        public bool enabledInHierarchy => m_EnabledSelf && (parent == null || parent.enabledInHierarchy);

        public void SetEnabled(bool value) => m_EnabledSelf = value;

        /// <summary>Takes keyboard focus when focusable, or passes it to the first focusable child when delegating.</summary>
        public void Focus()
        {
            VisualElement target = focusable ? this : delegatesFocus ? Descendants().Skip(1).FirstOrDefault(e => e.focusable) : null;
            if (target == null || target == focusedElement)
                return;
            VisualElement previous = focusedElement;
            focusedElement = target;
            previous?.SendEvent(new FocusOutEvent());
        }

        public void Blur()
        {
            if (focusedElement != this)
                return;
            focusedElement = null;
            SendEvent(new FocusOutEvent());
        }

        public void CapturePointer(int pointerId) => s_PointerCaptures[pointerId] = this;

        public bool HasPointerCapture(int pointerId) => s_PointerCaptures.TryGetValue(pointerId, out var element) && element == this;

        public void ReleasePointer(int pointerId)
        {
            if (HasPointerCapture(pointerId))
                s_PointerCaptures.Remove(pointerId);
        }

        /// <summary>The element that captured the pointer, if any.</summary>
        public static VisualElement GetCapturingElement(int pointerId) => s_PointerCaptures.TryGetValue(pointerId, out var element) ? element : null;

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown) where TEventType : EventBase
        {
            if (useTrickleDown == TrickleDown.TrickleDown)
                (m_TrickleDownCallbacks ??= new HashSet<Delegate>()).Add(callback);
            RegisterCallback(callback);
        }

        public void UnregisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown) where TEventType : EventBase
        {
            if (m_Callbacks.TryGetValue(typeof(TEventType), out var list))
                list.Remove(callback);
            m_TrickleDownCallbacks?.Remove(callback);
        }

        HashSet<Delegate> m_TrickleDownCallbacks;
    }

    public static class MouseCaptureController
    {
        /// <summary>The mouse is pointer 0.</summary>
        public static void ReleaseMouse(this VisualElement element) => element.ReleasePointer(PointerId.mousePointerId);
    }

    public static class PointerId
    {
        public const int mousePointerId = 0;
    }

    public struct UQueryBuilder<T> where T : VisualElement
    {
        readonly IEnumerable<T> m_Matches;

        internal UQueryBuilder(IEnumerable<T> matches) { m_Matches = matches; }

        public List<T> ToList() => m_Matches.ToList();
        public T First() => m_Matches.FirstOrDefault();
    }

    public static class UQueryExtensionsParts
    {
        public static UQueryBuilder<VisualElement> Query(this VisualElement e, string name = null, string className = null) =>
            new UQueryBuilder<VisualElement>(e.Descendants().Where(x => (name == null || x.name == name) && (className == null || x.ClassListContains(className))).ToList());

        public static UQueryBuilder<T> Query<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement =>
            new UQueryBuilder<T>(e.Descendants().OfType<T>().Where(x => (name == null || x.name == name) && (className == null || x.ClassListContains(className))).ToList());
    }
}
