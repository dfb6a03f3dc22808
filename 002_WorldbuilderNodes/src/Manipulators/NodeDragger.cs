/*
 * Selects and moves nodes with the left button, with the Ctrl state passed on to the visualizer's
 * click selection. A press selects through ClickSelect. For a single click it then captures the
 * pointer and switches to the clicking cursor; a double click opens title editing instead and no
 * drag begins. Moves shift the whole selection by the pointer's offset from the press point, and
 * release rebuilds the connecting splines and restores the normal cursor.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes;

namespace Worldbuilder.Nodes.Manipulators
{
    public class NodeDragger : PointerManipulator
    {
        int m_PointerId;

        bool m_DraggingTitle;

        /// <summary>
        /// Press position in the target's local space. Each move measures from this point, not from
        /// the previous move; for example, a press at (10, 10) and a move to (25, 4) pass (15, -6).
        /// </summary>
        Vector3 m_TitleDragStart;

        NodeBase m_LastSelectedNode;

        NodeTreeVisualizer m_NodeTreeVisualizer;

        public NodeDragger(NodeTreeVisualizer visualizer)
        {
            m_NodeTreeVisualizer = visualizer;
            m_PointerId = -1;
            activators.Add(new ManipulatorActivationFilter
            {
                button = MouseButton.LeftMouse
            });

            // A second filter lets a left press with Ctrl held also start the manipulation.
            activators.Add(new ManipulatorActivationFilter
            {
                button = MouseButton.LeftMouse,
                modifiers = EventModifiers.Control
            });

            m_DraggingTitle = false;
        }

        protected override void RegisterCallbacksOnTarget()
        {
            target.RegisterCallback<PointerDownEvent>(OnPointerDown);
            target.RegisterCallback<PointerMoveEvent>(OnPointerMove);
            target.RegisterCallback<PointerUpEvent>(OnPointerUp);
        }

        protected override void UnregisterCallbacksFromTarget()
        {
            target.UnregisterCallback<PointerDownEvent>(OnPointerDown);
            target.UnregisterCallback<PointerMoveEvent>(OnPointerMove);
            target.UnregisterCallback<PointerUpEvent>(OnPointerUp);
        }

        protected void OnPointerDown(PointerDownEvent e)
        {
            if (m_DraggingTitle) //prevent mousespam
            {
                e.StopImmediatePropagation();
                return;
            }

            if (!CanStartManipulation(e))
            {
                return;
            }

            InitializeDragTitle(e);
        }

        protected void OnPointerMove(PointerMoveEvent e)
        {
            if (m_DraggingTitle && target.HasPointerCapture(m_PointerId))
            {
                DragTitle(e);
            }
        }

        protected void OnPointerUp(PointerUpEvent e)
        {
            if (m_DraggingTitle && target.HasPointerCapture(m_PointerId) && CanStopManipulation(e))
            {
                EndDragTitle(e);
            }
        }

        private void InitializeDragTitle(PointerDownEvent evt)
        {
            m_TitleDragStart = evt.localPosition;

            m_PointerId = evt.pointerId;
            m_DraggingTitle = true;

            // ClickSelect gets the panel position and whether Ctrl is held. The node it returns is
            // the one used for title editing on a double click.
            m_LastSelectedNode = m_NodeTreeVisualizer.ClickSelect(evt.position, evt.ctrlKey);

            // A clickCount above 1 is a double click. The drag flag is cleared and the pointer is
            // not captured, so the following moves and the release are ignored.
            if (evt.clickCount > 1)
            {
                m_LastSelectedNode.ShowEditTitle();
                m_DraggingTitle = false;
                target.ReleaseMouse();
            }
            else
            {
                target.CapturePointer(m_PointerId);
                // The clicking cursor is set only for a drag, whose release sets it back to normal.
                m_NodeTreeVisualizer.NodeTree.ReferenceProvider.CursorController.SetCursor(ICursorController.Modes.Clicking);
            }

            evt.StopPropagation();
        }

        private void DragTitle(PointerMoveEvent e)
        {
            Vector2 localDelta = e.localPosition - m_TitleDragStart;

            m_NodeTreeVisualizer.DeltaMoveSelection(localDelta);

            e.StopPropagation();
        }

        private void EndDragTitle(PointerUpEvent e)
        {
            m_DraggingTitle = false;
            target.ReleasePointer(m_PointerId);
            e.StopPropagation();

            // Splines are rebuilt once at release rather than on every move.
            m_NodeTreeVisualizer.CompileConnectingSplines();

            m_NodeTreeVisualizer.NodeTree.ReferenceProvider.CursorController.SetCursor(ICursorController.Modes.Normal);
        }
    }
}
