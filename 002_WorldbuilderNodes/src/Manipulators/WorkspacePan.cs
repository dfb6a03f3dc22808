/*
 * Pans the node canvas with the right mouse button. A press captures the pointer and sets the
 * clicking cursor. Each move shifts the Nodespace element by the pointer's movement and scrolls
 * the workspace background to match, and release frees the pointer and restores the normal cursor.
 * The flag and the pointer id tie the three handlers to one pan at a time.
 */
using UnityEngine;
using UnityEngine.UIElements;

using WorldBuilder.Nodes;

namespace Worldbuilder.Nodes.Manipulators
{
    public class WorkspacePan : PointerManipulator
    {
        int m_PointerId;

        bool m_PanningWorkspace;

        NodeTreeVisualizer m_NodeTreeVisualizer;

        public WorkspacePan(NodeTreeVisualizer visualizer)
        {
            m_NodeTreeVisualizer = visualizer;
            m_PointerId = -1;
            activators.Add(new ManipulatorActivationFilter
            {
                button = MouseButton.RightMouse
            });

            m_PanningWorkspace = false;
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
            // A repeated press during a pan is swallowed so that it neither restarts the pan nor
            // reaches other handlers.
            if (m_PanningWorkspace) //prevent mousespam
            {
                e.StopImmediatePropagation();
                return;
            }

            if (!CanStartManipulation(e))
            {
                return;
            }

            m_PointerId = e.pointerId;
            m_PanningWorkspace = true;
            target.CapturePointer(m_PointerId);
            e.StopPropagation();

            m_NodeTreeVisualizer.NodeTree.ReferenceProvider.CursorController.SetCursor(ICursorController.Modes.Clicking);
        }

        protected void OnPointerMove(PointerMoveEvent e)
        {
            if (!m_PanningWorkspace || !target.HasPointerCapture(m_PointerId))
            {
                return;
            }

            // The new position is the current layout position plus this event's delta, so the pan
            // builds up move by move; for example, layout x 100 and delta x -7 give left 93.
            m_NodeTreeVisualizer.Nodespace.style.left = m_NodeTreeVisualizer.Nodespace.layout.x + e.deltaPosition.x;
            m_NodeTreeVisualizer.Nodespace.style.top = m_NodeTreeVisualizer.Nodespace.layout.y + e.deltaPosition.y;

            VisualElement workspace = m_NodeTreeVisualizer.Workspace;
            // The background offset is the Nodespace offset modulo 256, which keeps it strictly
            // between -256 and 256 while it tracks the pan. For example, left 600 gives 88, and
            // left -300 gives -44 because the C# remainder keeps the sign.
            workspace.style.backgroundPositionX = new BackgroundPosition(BackgroundPositionKeyword.Left, m_NodeTreeVisualizer.Nodespace.style.left.value.value % 256);
            workspace.style.backgroundPositionY = new BackgroundPosition(BackgroundPositionKeyword.Top, m_NodeTreeVisualizer.Nodespace.style.top.value.value % 256);

            m_NodeTreeVisualizer.DeltaMoveSelection(Vector2.zero);

            e.StopPropagation();
        }

        protected void OnPointerUp(PointerUpEvent e)
        {
            if (!m_PanningWorkspace || !target.HasPointerCapture(m_PointerId) || !CanStopManipulation(e))
            {
                return;
            }

            // The flag is cleared before the pointer is released, so no move can be applied after
            // the pan ends.
            m_PanningWorkspace = false;
            target.ReleasePointer(m_PointerId);
            e.StopPropagation();

            m_NodeTreeVisualizer.NodeTree.ReferenceProvider.CursorController.SetCursor(ICursorController.Modes.Normal);
        }
    }
}
