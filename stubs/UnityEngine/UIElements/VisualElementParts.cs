// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): an element's layout and
// geometry (a plain flow of boxes; scale about the top-left corner), focus, pointer capture, enabled
// state, style sheets and repaint requests.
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

    public struct VisualElementStyleSheetSet
    {
        readonly List<StyleSheet> m_Sheets;

        internal VisualElementStyleSheetSet(List<StyleSheet> sheets) { m_Sheets = sheets; }

        public void Add(StyleSheet styleSheet) => m_Sheets.Add(styleSheet);
    }

    public partial class VisualElement
    {
        static readonly Dictionary<int, VisualElement> s_PointerCaptures = new Dictionary<int, VisualElement>();
        readonly List<StyleSheet> m_StyleSheets = new List<StyleSheet>();

        /// <summary>The element that has keyboard focus, if any.</summary>
        public static VisualElement focusedElement { get; private set; }

        public VisualElementStyleSheetSet styleSheets => new VisualElementStyleSheetSet(m_StyleSheets);
        public bool focusable { get; set; }
        public bool delegatesFocus { get; set; }

        /// <summary>Called with a fresh context each time the host paints an element marked dirty.</summary>
        public Action<MeshGenerationContext> generateVisualContent;

        /// <summary>True after MarkDirtyRepaint until the host paints the element.</summary>
        public bool isDirtyRepaint { get; internal set; }

        /// <summary>
        /// The position and size in the parent's space. An absolute element sits at its left and top;
        /// the others follow each other in the parent's flex direction, shifted by left, top and
        /// margin-left. An unset size is that of the content: text 8 by 16 per character, a field 100
        /// by 16, else the children stacked. Values come from the inline style, else from the style
        /// sheets on the element and its parents.
        /// </summary>
        public Rect layout
        {
            get
            {
                Vector2 size = Size();
                Vector2 position = FlowPosition();
                return new Rect(position.x, position.y, size.x, size.y);
            }
        }

        public Rect worldBound
        {
            get
            {
                Vector2 min = LocalToWorld(Vector2.zero);
                Vector2 max = LocalToWorld(new Vector2(layout.width, layout.height));
                return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
            }
        }

        bool IsShown => style.display.value != DisplayStyle.None;
        bool IsAbsolute => (style.position.keyword != StyleKeyword.Null ? style.position.value : SheetValue("position") == "absolute" ? Position.Absolute : Position.Relative) == Position.Absolute;
        bool IsRow => (style.flexDirection.keyword != StyleKeyword.Null ? style.flexDirection.value : SheetValue("flex-direction") == "row" ? FlexDirection.Row : FlexDirection.Column) == FlexDirection.Row;

        string SheetValue(string property)
        {
            string value = null;
            var chain = new List<VisualElement>();
            for (VisualElement element = this; element != null; element = element.parent)
                chain.Insert(0, element);
            // The panel's theme comes first, so the views' own sheets win; its :root is the panel's root.
            StyleSheet theme = panel != null ? UIDocument.PanelRootSettings.themeStyleSheet : null;
            foreach (StyleSheet sheet in chain.SelectMany(element => element.m_StyleSheets).Prepend(theme).Where(sheet => sheet != null))
            {
                foreach (var (classes, properties) in sheet.m_Rules)
                {
                    if ((classes.Any(ClassListContains) || (parent == null && classes.Contains(":root"))) && properties.TryGetValue(property, out string found))
                        value = found;
                }
            }
            return value;
        }

        float? Length(StyleLength inline, string property)
        {
            if (inline.keyword == StyleKeyword.Undefined)
                return inline.value.value;
            string value = SheetValue(property);
            return value != null && float.TryParse(value.Replace("px", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float pixels) ? pixels : (float?)null;
        }

        Vector2 Size()
        {
            if (!IsShown)
                return Vector2.zero;
            Vector2 content = ContentSize();
            return new Vector2(Length(style.width, "width") ?? content.x, Length(style.height, "height") ?? content.y);
        }

        Vector2 ContentSize()
        {
            float main = 0f, cross = 0f;
            bool row = IsRow;
            foreach (VisualElement child in m_Children.Where(c => c.IsShown && !c.IsAbsolute))
            {
                Vector2 size = child.Size();
                float margin = child.Length(child.style.marginLeft, "margin-left") ?? 0f;
                main += row ? size.x + margin : size.y;
                cross = Mathf.Max(cross, row ? size.y : size.x + margin);
            }
            Vector2 content = row ? new Vector2(main, cross) : new Vector2(cross, main);
            if (this is TextElement text && !string.IsNullOrEmpty(text.text))
                content = new Vector2(Mathf.Max(content.x, 8f * text.text.Length), Mathf.Max(content.y, 16f));
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(BaseField<>))
                    content = new Vector2(Mathf.Max(content.x, 100f), Mathf.Max(content.y, 16f));
            }
            return content;
        }

        Vector2 FlowPosition()
        {
            var offset = new Vector2(Length(style.left, "left") ?? 0f, Length(style.top, "top") ?? 0f);
            if (parent == null || IsAbsolute)
                return offset;
            offset.x += Length(style.marginLeft, "margin-left") ?? 0f;
            bool row = parent.IsRow;
            foreach (VisualElement sibling in parent.m_Children.TakeWhile(c => c != this).Where(c => c.IsShown && !c.IsAbsolute))
            {
                Vector2 size = sibling.Size();
                if (row)
                    offset.x += size.x + (sibling.Length(sibling.style.marginLeft, "margin-left") ?? 0f);
                else
                    offset.y += size.y;
            }
            return offset;
        }

        /// <summary>What generateVisualContent painted the last time the host painted the element.</summary>
        public List<Painter2D.StrokedPath> paintedStrokes { get; internal set; } = new List<Painter2D.StrokedPath>();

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

        public int IndexOf(VisualElement element) => m_Children.IndexOf(element);

        public bool ContainsPoint(Vector2 localPoint) => new Rect(0f, 0f, layout.width, layout.height).Contains(localPoint);

        public void MarkDirtyRepaint() => isDirtyRepaint = true;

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
    }

    public static class UQueryExtensionsParts
    {
        public static UQueryBuilder<VisualElement> Query(this VisualElement e, string name = null, string className = null) =>
            new UQueryBuilder<VisualElement>(e.Descendants().Where(x => (name == null || x.name == name) && (className == null || x.ClassListContains(className))).ToList());
    }
}
