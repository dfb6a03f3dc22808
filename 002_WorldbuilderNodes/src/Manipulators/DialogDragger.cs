/*
 * Lets the user drag a dialog by a handle element. A left press on the target captures the pointer
 * and records where the press sits relative to the target's parent. Each move then repositions the
 * parent through its left and top styles, and release frees the pointer. The three handlers share
 * the pointer id and the dragging flag, so a move or release acts only after a press on this
 * target has started the drag.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Worldbuilder.Nodes.Manipulators
{
    public class DialogDragger : PointerManipulator
    {
        int m_PointerId;

        bool m_DraggingTitle;

        /// <summary>
        /// Press position minus the parent's layout origin at press time. For example, a press at
        /// (300, 120) on a parent laid out at (250, 100) stores (50, 20), and the parent then keeps
        /// that offset under the pointer.
        /// </summary>
        Vector2 m_PointerOffset;

        public DialogDragger()
        {
            m_PointerId = -1;
            activators.Add(new ManipulatorActivationFilter
            {
                button = MouseButton.LeftMouse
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
            // A second press during a drag is swallowed so that it neither restarts the drag nor
            // reaches other handlers.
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

        private void InitializeDragTitle(PointerDownEvent e)
        {
            m_PointerId = e.pointerId;
            m_DraggingTitle = true;
            // Capture routes later moves and the release to the target even when the pointer
            // leaves it, which is what the capture checks in the move and up handlers rely on.
            target.CapturePointer(m_PointerId);

            m_PointerOffset = new Vector2(e.position.x - target.parent.layout.x, e.position.y - target.parent.layout.y);
            e.StopPropagation();
        }

        private void DragTitle(PointerMoveEvent e)
        {
            // Only the parent is moved, not the target; subtracting the stored offset puts the
            // parent's corner back at its press-time distance from the pointer.
            target.parent.style.left = e.position.x - m_PointerOffset.x;
            target.parent.style.top = e.position.y - m_PointerOffset.y;
            e.StopPropagation();
        }

        private void EndDragTitle(PointerUpEvent e)
        {
            m_DraggingTitle = false;
            target.ReleasePointer(m_PointerId);
            e.StopPropagation();
        }
    }
}
