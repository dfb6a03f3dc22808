/*
 * Implements a node that scales a 3D vector by a number when flow reaches it. MakeIO builds the
 * flow, scalar x and vector (x,y,z) inputs, then the flow out and a Vector3 result output, in the
 * order the saved-entry constructor indexes them. RunAction multiplies the two, stores the product
 * in m_Result and calls Run(). The result output reads that field only when it is queried.
 */
using System;
using System.Collections.Generic;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;
using UnityEngine;

namespace WorldBuilder.Nodes
{
    public class ScalarMultiplyV3Node : NodeBase
    {
        public const string NODE_GUID = "3211df23-0dca-437a-92a6-ca6824456c72";
        public const string NODE_CLASS_NAME = "x*(x,y,z)";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        private InputBase m_ScalarFloat;
        private InputBase m_Vector3;

        private Vector3Output m_Vector3Output;

        /// <summary>
        /// This holds the last product. A Vector3 defaults to (0,0,0), so the output reports zero
        /// before the node first runs.
        /// </summary>
        private Vector3 m_Result;

        public ScalarMultiplyV3Node(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // Five ports, each with a fresh id and a link of NodeTree.INVALID_GUID, passed in the
            // pair order MakeIO expects.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public ScalarMultiplyV3Node(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            // Ports are restored by position: Inputs[0] is flow, [1] is the scalar and [2] is the
            // vector, while Outputs[0] is flow and [1] is result. Changing the Add order in MakeIO
            // would mismatch saved ids and links.
            MakeIO(
                nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid
            );
        }
        private void MakeIO(Guid nodeInstanceGuid,
            Guid flowInputId, Guid flowInputRef,
            Guid scalarInId, Guid scalarInRef,
            Guid vector3InId, Guid vector3InRef,
            Guid flowOutId, Guid flowOutRef,
            Guid vector3OutId, Guid vector3OutRef)
        {
            var flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            this.Inputs.Add(flowInput);


            m_ScalarFloat = new InputBase(NodeTree, nodeInstanceGuid, scalarInId, "x", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_ScalarFloat.OutputReference = scalarInRef;
            // Int sources are accepted for the scalar as well as Float ones, and it is read with
            // GetFloat.
            m_ScalarFloat.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.Int
            };
            this.Inputs.Add(m_ScalarFloat);

            m_Vector3 = new InputBase(NodeTree, nodeInstanceGuid, vector3InId, "(x,y,z)", NodeFactory.VarType.Vector3, SYMBOL_CIRCLE_FILLED);
            m_Vector3.OutputReference = vector3InRef;
            m_ScalarFloat.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.Int
            };
            this.Inputs.Add(m_Vector3);

            var flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutRef;
            this.Outputs.Add(flowOutput);

            // The lambda reads m_Result at query time, so later runs are reflected without
            // rebuilding the output.
            m_Vector3Output = new Vector3Output(NodeTree, nodeInstanceGuid, vector3OutId, () => m_Result);
            m_Vector3Output.InputReference = vector3OutRef;
            m_Vector3Output.DisplayName = "result";
            this.Outputs.Add(m_Vector3Output);
        }

        public void RunAction()
        {
            var f = m_ScalarFloat.GetFloat();
            var v = m_Vector3.GetVector3();
            // Each component is scaled by f, so f = 0.5 and v = (2, 4, -6) give (1, 2, -3). The
            // result is stored before Run(), so readers during Run() see this run's value.
            m_Result = f * v;
            Run();
        }
    }
}
