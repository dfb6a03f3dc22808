/*
 * Implements a node that turns a scene object when flow reaches it and then passes the same object
 * on. MakeIO builds six inputs (flow, object, angle, self axis, exterior axis, exterior center)
 * and two outputs (flow, object), in the order the saved-entry constructor reads them by index.
 * RunAction looks the object up through ObjectManager, picks a rotation mode by which inputs are
 * linked, and calls Run(). The object output forwards the input's id unchanged.
 */
using System;
using System.Collections.Generic;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;
using UnityEngine;

namespace WorldBuilder.Nodes
{
    public class RotateNode : NodeBase
    {
        public const string NODE_GUID = "c77ae0be-53ca-4785-ac55-6691fa9759a2";
        public const string NODE_CLASS_NAME = "Rotate(scene object)";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        private InputBase m_AngleFloat;
        private InputBase m_AxisInput;
        private InputBase m_ExteriorAxisInput;
        private InputBase m_ExtCenterPoint;
        private InputBase m_GameObjectInput;
        private GameObjectOutput m_GameObjectOutput;


        public RotateNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // Eight ports, each with a fresh id and a link of NodeTree.INVALID_GUID. The argument
            // pairs must stay in MakeIO's parameter order.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public RotateNode(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            // Inputs[0..5] map to flow, object, angle, self axis, exterior axis and exterior
            // center, and Outputs[0..1] map to flow and object. Reordering the Inputs.Add calls in
            // MakeIO would pair saved ids and links with the wrong ports.
            MakeIO(
                nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Inputs[3].Identity, nodeFileEntry.Inputs[3].ConnectionGuid,
                nodeFileEntry.Inputs[4].Identity, nodeFileEntry.Inputs[4].ConnectionGuid,
                nodeFileEntry.Inputs[5].Identity, nodeFileEntry.Inputs[5].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid
            );
        }

        private void MakeIO(Guid nodeInstanceGuid,
            Guid flowInId, Guid flowInRef,
            Guid gameObjectInId, Guid gameObjectInRef,
            Guid angleId, Guid angleRef,
            Guid axisId, Guid axisRef,
            Guid extAxisId, Guid extAxisRef,
            Guid extCenterId, Guid extCenterRef,
            Guid flowOutId, Guid flowOutRef,
            Guid gameObjectOutId, Guid gameObjectOutRef)
        {

            var flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInRef;
            flowInput.RunAction = RunAction;
            this.Inputs.Add(flowInput);

            m_GameObjectInput = new InputBase(NodeTree, nodeInstanceGuid, gameObjectInId, "scene object", NodeFactory.VarType.GameObject, SYMBOL_CIRCLE_FILLED);
            m_GameObjectInput.OutputReference = gameObjectInRef;
            this.Inputs.Add(m_GameObjectInput);

            m_AngleFloat = new InputBase(NodeTree, nodeInstanceGuid, angleId, "angle", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_AngleFloat.OutputReference = angleRef;
            // Int sources are accepted for the angle as well as Float ones, and it is read with
            // GetFloat either way.
            m_AngleFloat.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.Int
            };
            this.Inputs.Add(m_AngleFloat);

            // When this input is linked, RunAction uses it and ignores the exterior axis and
            // center entirely.
            m_AxisInput = new InputBase(NodeTree, nodeInstanceGuid, axisId, "self Axis(x,y,z,w)", NodeFactory.VarType.Vector3, SYMBOL_CIRCLE_FILLED);
            m_AxisInput.OutputReference = axisRef;
            this.Inputs.Add(m_AxisInput);

            m_ExteriorAxisInput = new InputBase(NodeTree, nodeInstanceGuid, extAxisId, "ext. Axis(x,y,z)", NodeFactory.VarType.Vector3, SYMBOL_CIRCLE_FILLED);
            m_ExteriorAxisInput.OutputReference = extAxisRef;
            this.Inputs.Add(m_ExteriorAxisInput);

            // This point is used only together with the exterior axis: RunAction needs both linked
            // before it rotates around it.
            m_ExtCenterPoint = new InputBase(NodeTree, nodeInstanceGuid, extCenterId, "ext. position(x,y,z)", NodeFactory.VarType.Vector3, SYMBOL_CIRCLE_FILLED);
            m_ExtCenterPoint.OutputReference = extCenterRef;
            this.Inputs.Add(m_ExtCenterPoint);

            var flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            this.Outputs.Add(flowOutput);
            flowOutput.InputReference = flowOutRef;


            // The object output keeps no state of its own. The lambda reads the input's object id
            // whenever it is asked, so it forwards whatever object is linked in.
            m_GameObjectOutput = new GameObjectOutput(NodeTree, nodeInstanceGuid, gameObjectOutId, () => m_GameObjectInput.GetGameObjectId());
            m_GameObjectOutput.InputReference = gameObjectOutRef;
            m_GameObjectOutput.DisplayName = "scene object";
            this.Outputs.Add(m_GameObjectOutput);
        }

        public void RunAction()
        {
            // The object is looked up by its id each time the node runs. If no object is
            // connected, the lookup finds nothing and the node only passes the flow on.
            Transform transform = ObjectManager.Instance.GetObjectIdentifierData(m_GameObjectInput.GetGameObjectId())?.gameObject.transform;
            // All four values are read on every run, even the ones the chosen branch does not use.
            var angle = m_AngleFloat.GetFloat();
            var axis = m_AxisInput.GetVector3();
            var exteriorAxis = m_ExteriorAxisInput.GetVector3();
            var extCenterPos = m_ExtCenterPoint.GetVector3();

            if (transform == null)
            {
                // No object has that id, so nothing turns.
            }
            else if (m_AxisInput.HasValidConnection())
            {
                // Unity takes the angle in degrees, and Space.Self turns the object about the axis
                // in its own local frame. For example, axis (0,1,0) with angle 90 gives a quarter
                // turn about the object's own up direction.
                transform.Rotate(axis, angle, UnityEngine.Space.Self);
            }
            else if (m_ExteriorAxisInput.HasValidConnection() && m_ExtCenterPoint.HasValidConnection())
            {
                // This turns the object about a world-space line through extCenterPos along
                // exteriorAxis, which moves its position as well as its orientation. For example,
                // center (0,0,0), axis (0,1,0) and angle 180 carry an object at (1,0,0) to
                // (-1,0,0).
                transform.RotateAround(extCenterPos, exteriorAxis, angle);
            }


            // Run() is reached on every path, including when no object was found or no axis pair
            // was linked, so the flow always continues past this node.
            Run();
        }

    }
}
