/*
 * UI Toolkit pointer manipulator for the node workspace. The mouse wheel zooms around the cursor,
 * and a left-button drag draws a selection rectangle. Zooming scales the node space uniformly,
 * shifts it so the point under the cursor stays put, and keeps the parent's background size and
 * offset in step. A drag runs through three handlers: pointer down creates the rectangle, each
 * move reshapes it and calls RectSelect on the NodeTreeVisualizer, and pointer up removes it and
 * releases the pointer. The m_MultiSelecting flag keeps wheel zoom off while a drag is in
 * progress.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes;

namespace Worldbuilder.Nodes.Manipulators
{
    public class WorkspaceZoom : PointerManipulator
    {
        public WorkspaceZoom(VisualElement nodeSpace)
        {
            m_NodeSpace = nodeSpace;
            // Uses the first NodeTreeVisualizer that Unity finds; all selection and panning go
            // through that instance.
            m_NodeTreeVisualizer = UnityEngine.Object.FindObjectOfType<NodeTreeVisualizer>();
            
            activators.Add(new ManipulatorActivationFilter{button = MouseButton.LeftMouse});
            // Left button alone, or with Control, can start a drag; CanStartManipulation checks
            // against these filters.
            activators.Add(new ManipulatorActivationFilter{button = MouseButton.LeftMouse, modifiers = EventModifiers.Control});

            // 50% matches the zoom-1 background size that the ZoomFactor setter computes with
            // scale 0.5.
            m_NodeSpace.parent.style.backgroundSize = new BackgroundSize(Length.Percent(50),Length.Percent(50));
        }

        /// <summary>
        /// Reads only the x scale, since the setter always sets x and y together.
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                return m_NodeSpace.transform.scale.x;
            }
            set
            {
                m_NodeSpace.transform.scale = new Vector3(1f, 1f, 0f) * value;
                // Background size is 100 × zoom × 0.5 percent; for example, zoom 2 gives 100% and
                // zoom 0.4 gives 20%.
                m_NodeSpace.parent.style.backgroundSize = new BackgroundSize(Length.Percent(100*value * scale),
                    Length.Percent(100*value * scale));
                m_NodeTreeVisualizer.DeltaMoveSelection(Vector2.zero);
            }
        }



        protected override void RegisterCallbacksOnTarget()
        {
            target.RegisterCallback<PointerDownEvent>(this.OnPointerDown);
            target.RegisterCallback<PointerMoveEvent>(this.OnPointerMove);
            target.RegisterCallback<PointerUpEvent>(this.OnPointerUp);
            target.RegisterCallback<WheelEvent>(this.OnMouseWheel);
        }

        protected override void UnregisterCallbacksFromTarget()
        {
            target.UnregisterCallback<PointerDownEvent>(this.OnPointerDown);
            target.UnregisterCallback<PointerMoveEvent>(this.OnPointerMove);
            target.UnregisterCallback<PointerUpEvent>(this.OnPointerUp);
            target.UnregisterCallback<WheelEvent>(this.OnMouseWheel);

        }

        private void OnMouseWheel(WheelEvent e)
        {
            if (m_MultiSelecting)
                return;
            
            var mousePos = e.mousePosition;
            var centerBefore = m_NodeSpace.WorldToLocal(mousePos);
            // A positive y delta zooms out by 1/1.5, anything else zooms in by 1.5, clamped to
            // [0.4, 5]. Starting from 1, zooming in goes 1.5, 2.25, 3.375, then 5 (5.06 clamped);
            // zooming out goes 0.667, 0.444, then 0.4.
            if(e.delta.y > 0)
                ZoomFactor = Mathf.Clamp(ZoomFactor / m_ZoomSpeed, 0.4f, 5f);
            else
                ZoomFactor = Mathf.Clamp(ZoomFactor * m_ZoomSpeed, 0.4f, 5f);

            // Sampled again after the scale change; the shift below moves the node space so the
            // node-space point under the cursor returns there.
            var centerAfter = m_NodeSpace.WorldToLocal(mousePos);
            // The difference is in node-space units, so it is scaled by the new zoom.
            var delta = (centerAfter - centerBefore) * ZoomFactor;

            m_NodeTreeVisualizer.Nodespace.style.left = m_NodeTreeVisualizer.Nodespace.layout.x + delta.x;
            m_NodeTreeVisualizer.Nodespace.style.top = m_NodeTreeVisualizer.Nodespace.layout.y + delta.y;   
                
            
            
            var workspace = m_NodeTreeVisualizer.Workspace;
            // The remainder keeps each background offset below 256 in size; for example, a left of
            // 600 gives 88.
            workspace.style.backgroundPositionX = new BackgroundPosition(BackgroundPositionKeyword.Left,
                m_NodeTreeVisualizer.Nodespace.style.left.value.value % 256);
            workspace.style.backgroundPositionY = new BackgroundPosition(BackgroundPositionKeyword.Top,
                m_NodeTreeVisualizer.Nodespace.style.top.value.value % 256);
            m_NodeTreeVisualizer.DeltaMoveSelection(Vector2.zero);

        }

        /// <summary>
        /// While a drag is active, any other press is swallowed so nothing else reacts to it.
        /// </summary>
        protected void OnPointerDown(PointerDownEvent e)
        {
            if (m_MultiSelecting)
            {
                e.StopImmediatePropagation();
                return;
            }
            
            if (!CanStartManipulation(e))
            {
                return;
            }
            
            target.CapturePointer(m_PointerId);
            e.StopPropagation();

            InitializeMultiSelect(e);
            return;
        }
        
        const string MULTI_SELECT_RECT = "multi_select_rect";
        /// <summary>
        /// Inserting at index 0 puts the rectangle first among the workspace's children. The
        /// rectangle starts as 1×1 at the press point, and RectSelect runs at once with a zero-size
        /// area.
        /// </summary>
        private void InitializeMultiSelect(PointerDownEvent e)
        {
            m_MultiSelecting = true;
            m_PointerId = e.pointerId;
            
            m_MultiSelectVisual = new VisualElement();
            m_MultiSelectVisual.AddToClassList(MULTI_SELECT_RECT);
            m_NodeTreeVisualizer.Workspace.Insert(0,m_MultiSelectVisual);
            var localPosition = m_NodeTreeVisualizer.NodeRoot.WorldToLocal(e.position);
            m_MultiSelectVisual.style.top = localPosition.y;
            m_MultiSelectVisual.style.left = localPosition.x;
            m_MultiSelectVisual.style.width = 1;
            m_MultiSelectVisual.style.height = 1;
            
            m_MultiStart = e.position;
            m_NodeTreeVisualizer.RectSelect(m_MultiStart, e.position, e.ctrlKey);

            target.CapturePointer(m_PointerId);
            e.StopPropagation();
        }

        /// <summary>
        /// Ratio of background size to zoom, used by the ZoomFactor setter.
        /// </summary>
        const float scale = 0.5f;
        protected void OnPointerMove(PointerMoveEvent e)
        {
            // Moves are ignored unless a drag started here and this manipulator still holds the
            // pointer.
            if (!m_MultiSelecting || !target.HasPointerCapture(m_PointerId))
            {
                return;
            }

            MultiSelect(e);
            e.StopPropagation();
        }

        /// <summary>
        /// Sorts the corners so topLeft holds the smaller coordinates. For example, a start at
        /// (100,50) and current (40,80) give topLeft (40,50), far corner (100,80), width 60 and
        /// height 30. The corners are converted back to world space for RectSelect.
        /// </summary>
        private void MultiSelect(PointerMoveEvent e)
        {
            var origin = m_NodeTreeVisualizer.NodeRoot.WorldToLocal(m_MultiStart);
            var topLeft = origin;
            var current= m_NodeTreeVisualizer.NodeRoot.WorldToLocal(e.position);
            if (origin.x > current.x)
            {
                topLeft.x = current.x;
                current.x = origin.x;
            }
            if (origin.y > current.y)
            {
                topLeft.y = current.y;
                current.y = origin.y;
            }

            m_MultiSelectVisual.style.left = topLeft.x;
            m_MultiSelectVisual.style.top = topLeft.y;
            m_MultiSelectVisual.style.width = Math.Abs(topLeft.x - current.x);
            m_MultiSelectVisual.style.height = Math.Abs(topLeft.y - current.y);
               
            m_NodeTreeVisualizer.RectSelect(m_NodeTreeVisualizer.NodeRoot.LocalToWorld(topLeft), m_NodeTreeVisualizer.NodeRoot.LocalToWorld(current),e.ctrlKey);

        }
        protected void OnPointerUp(PointerUpEvent e)
        {
            // CanStopManipulation checks the release against the activation filters, so a
            // non-matching button release leaves the drag running.
            if (!m_MultiSelecting || !target.HasPointerCapture(m_PointerId) || !CanStopManipulation(e))
            {
                return;
            }

            EndMultiSelect(e);
            
            target.ReleasePointer(m_PointerId);
            e.StopPropagation();
            return;
        }

        /// <summary>
        /// Clears the flag and drops the rectangle, which lets wheel zoom and new presses through
        /// again.
        /// </summary>
        private void EndMultiSelect(PointerUpEvent e)
        {
            m_MultiSelecting = false;
            m_NodeTreeVisualizer.Workspace.Remove(m_MultiSelectVisual);
            m_MultiSelectVisual = null;

            target.ReleasePointer(m_PointerId);
            e.StopPropagation();
        }
        
        VisualElement m_NodeSpace;
        bool m_MultiSelecting;
        Vector2 m_MultiStart;
        Vector2 m_MultiEnd;
        /// <summary>
        /// Multiplier per wheel event: zoom in multiplies by it, zoom out divides by it.
        /// </summary>
        const float m_ZoomSpeed = 1.5f;
        VisualElement m_MultiSelectVisual;
        private int m_PointerId;
        private NodeTreeVisualizer m_NodeTreeVisualizer;
    }
}
