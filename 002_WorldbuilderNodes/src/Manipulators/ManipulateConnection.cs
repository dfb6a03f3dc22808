/*
 * Draws a provisional connection spline while the user drags from a node's output or input
 * connector, then hands the drop point to the visualizer to make the link. A left press looks for
 * an output under the pointer first and then an input. On a hit it writes the drag direction,
 * source guid and a type-based color into the visualizer, anchors the spline start at the
 * connector's center and captures the pointer. Each move updates the spline end and repaints the
 * workspace. Release stops the spline drawing and calls OnDragConnection with the target and the
 * drop position.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;

namespace Worldbuilder.Nodes.Manipulators
{
    public class ManipulateConnection : PointerManipulator
    {
        int m_PointerId;

        Vector3 m_Start;
        Vector3 m_End;

        bool m_Active;

        bool IsOutputDrag;

        WorkspaceZoom m_Zoomer;

        NodeTreeVisualizer m_NodeTreeVisualizer;

        public ManipulateConnection(NodeTreeVisualizer visualizer,WorkspaceZoom zoomer)
        {
            m_NodeTreeVisualizer = visualizer;
            m_PointerId = -1;
            activators.Add(new ManipulatorActivationFilter
            {
                button = MouseButton.LeftMouse
            });

            m_Active = false;
            m_Zoomer = zoomer;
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
            if (m_Active)
            {
                e.StopImmediatePropagation();
                return;
            }

            if (!CanStartManipulation(e))
            {
                return;
            }

            // Both spline ends first take the press point in workspace-local space. Once a
            // connector is found below, the start is replaced by that connector's center.
            m_NodeTreeVisualizer.SplineDraw_From = m_NodeTreeVisualizer.Workspace.WorldToLocal(e.position);
            m_NodeTreeVisualizer.SplineDraw_To = m_NodeTreeVisualizer.SplineDraw_From;

            m_PointerId = e.pointerId;
            // The flag is set before the lookup and cleared again if nothing is hit, so a miss
            // leaves the manipulator idle with no pointer capture.
            m_Active = true;

            // Outputs are checked first. If the press hits neither an output nor an input, no drag
            // starts.
            OutputBase output = m_NodeTreeVisualizer.NodeTree.FindOutput(e.position);
            Color splineColor;
            if (output != null)
            {
                m_NodeTreeVisualizer.DragIsFromOutput = true;
                m_NodeTreeVisualizer.DragSourceGuid = output.OutputGuid;
                // The spline is colored by the connector's value type, and the source guid lets
                // the drop handler know which connector the drag began on.
                splineColor = NodeTree.VarTypeColor(output.Type);
                m_NodeTreeVisualizer.SplineDraw_From = m_NodeTreeVisualizer.Workspace.WorldToLocal(output.ConnectorSymbol.worldBound.center);
            }
            else
            {
                InputBase input = m_NodeTreeVisualizer.NodeTree.FindInput(e.position);
                if (input == null)
                {
                    m_Active = false;
                    return;
                }
                m_NodeTreeVisualizer.DragIsFromOutput = false;
                m_NodeTreeVisualizer.DragSourceGuid = input.InputGuid;
                splineColor = NodeTree.VarTypeColor(input.Type);
                m_NodeTreeVisualizer.SplineDraw_From = m_NodeTreeVisualizer.Workspace.WorldToLocal(input.ConnectorSymbol.worldBound.center);
            }

            // The pointer is captured only after a connector hit, so moves and the release outside
            // the target still reach this manipulator.
            target.CapturePointer(m_PointerId);

            e.StopPropagation();

            m_NodeTreeVisualizer.SplineIsActivelyDrawn = true;
            m_NodeTreeVisualizer.SplineColor = splineColor;
            m_NodeTreeVisualizer.Workspace.MarkDirtyRepaint();
        }

        protected void OnPointerMove(PointerMoveEvent e)
        {
            if (!m_Active || !target.HasPointerCapture(m_PointerId))
            {
                return;
            }

            // Only the end follows the pointer; the start stays at the connector center for the
            // whole drag.
            m_NodeTreeVisualizer.SplineDraw_To = m_NodeTreeVisualizer.Workspace.WorldToLocal(e.position);


            m_NodeTreeVisualizer.Workspace.MarkDirtyRepaint();

            e.StopPropagation();
        }

        protected void OnPointerUp(PointerUpEvent e)
        {
            if (!m_Active || !target.HasPointerCapture(m_PointerId) || !CanStopManipulation(e))
            {
                return;
            }

            m_Active = false;
            target.ReleasePointer(m_PointerId);
            e.StopPropagation();


            m_NodeTreeVisualizer.SplineIsActivelyDrawn = false;

            // The drop is passed in panel coordinates, not the workspace-local space used for
            // drawing, and the drawing flag is already cleared by this point.
            m_NodeTreeVisualizer.OnDragConnection(target, e.position);
        }
    }
}
