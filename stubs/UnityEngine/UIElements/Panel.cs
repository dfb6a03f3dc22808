// Stand-in for the Unity engine's UI Toolkit panel (host program, not rebuilt): the host's pointer,
// wheel and key input sent to the element under the pointer (or the one that captured it, or the
// focused one for keys), and the painting of elements marked for repaint.
using System.Linq;

namespace UnityEngine.UIElements
{
    public static class Panel
    {
        const float DoubleClickTime = 0.5f;

        static Vector2 s_PointerPosition;
        static VisualElement s_PressedElement;
        static float s_LastPressTime = float.NegativeInfinity;
        static Vector2 s_LastPressPosition;
        static int s_ClickCount;

        public static VisualElement Root => UIDocument.PanelRoot;

        /// <summary>The topmost shown element whose box holds the point, children before parents and later before earlier.</summary>
        public static VisualElement Pick(Vector2 point) => Pick(Root, point);

        static VisualElement Pick(VisualElement element, Vector2 point)
        {
            if (element.style.display.value == DisplayStyle.None)
                return null;
            for (int i = element.childCount - 1; i >= 0; i--)
            {
                VisualElement hit = Pick(element[i], point);
                if (hit != null)
                    return hit;
            }
            return element.worldBound.Contains(point) ? element : null;
        }

        static VisualElement Target(Vector2 point) =>
            VisualElement.GetCapturingElement(PointerId.mousePointerId) ?? Pick(point) ?? Root;

        /// <summary>Presses a mouse button; a press soon after another at the same point counts as a double click. Gives focus to the element.</summary>
        public static void PointerDown(Vector2 point, MouseButton button = MouseButton.LeftMouse, EventModifiers modifiers = EventModifiers.None)
        {
            bool again = Time.time - s_LastPressTime <= DoubleClickTime && (point - s_LastPressPosition).magnitude < 4f;
            s_ClickCount = again ? s_ClickCount + 1 : 1;
            s_LastPressTime = Time.time;
            s_LastPressPosition = point;
            s_PointerPosition = point;
            VisualElement target = Target(point);
            s_PressedElement = target;
            for (VisualElement element = target; element != null; element = element.parent)
            {
                if (element.focusable)
                {
                    element.Focus();
                    break;
                }
            }
            target.SendEvent(new PointerDownEvent
            {
                pointerId = PointerId.mousePointerId, button = (int)button, modifiers = modifiers, position = point, clickCount = s_ClickCount
            });
        }

        public static void PointerMove(Vector2 point, EventModifiers modifiers = EventModifiers.None)
        {
            Vector2 delta = point - s_PointerPosition;
            s_PointerPosition = point;
            Target(point).SendEvent(new PointerMoveEvent
            {
                pointerId = PointerId.mousePointerId, button = -1, modifiers = modifiers, position = point, deltaPosition = delta
            });
        }

        /// <summary>Releases a mouse button; released over the element it was pressed on, that element also gets a click.</summary>
        public static void PointerUp(Vector2 point, MouseButton button = MouseButton.LeftMouse, EventModifiers modifiers = EventModifiers.None)
        {
            s_PointerPosition = point;
            Target(point).SendEvent(new PointerUpEvent
            {
                pointerId = PointerId.mousePointerId, button = (int)button, modifiers = modifiers, position = point, clickCount = s_ClickCount
            });
            VisualElement pressed = s_PressedElement;
            s_PressedElement = null;
            if (pressed != null && button == MouseButton.LeftMouse && Pick(point) == pressed)
                pressed.SendEvent(new ClickEvent());
        }

        /// <summary>Turns the wheel at the point; a positive delta scrolls down.</summary>
        public static void Wheel(Vector2 point, float delta)
        {
            s_PointerPosition = point;
            (Pick(point) ?? Root).SendEvent(new WheelEvent { mousePosition = point, delta = new Vector3(0f, delta, 0f) });
        }

        /// <summary>Presses a key on the focused element.</summary>
        public static void KeyDown(KeyCode keyCode)
        {
            (VisualElement.focusedElement ?? Root).SendEvent(new KeyDownEvent { keyCode = keyCode, originalMousePosition = s_PointerPosition });
        }

        /// <summary>Paints each element of the panel that was marked for repaint.</summary>
        public static void Repaint()
        {
            foreach (VisualElement element in Root.Descendants().Where(e => e.isDirtyRepaint).ToList())
            {
                element.isDirtyRepaint = false;
                var context = new MeshGenerationContext();
                element.generateVisualContent?.Invoke(context);
                element.paintedStrokes = context.painter2D.strokes;
            }
        }
    }
}
