/*
 * Implements a node that scales a 2D vector by a number when flow reaches it. MakeIO builds the
 * flow, scalar x and vector (x,y) inputs, then the flow out and a Vector2 result output, in the
 * order the saved-entry constructor indexes them. RunAction multiplies the two, stores the product
 * in m_Result and then calls Run(). The result output reads that field only when it is queried.
 */
using System;
using System.Collections.Generic;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;
using UnityEngine;

namespace WorldBuilder.Nodes
{
    public class ScalarMultiplyV2Node : NodeBase
    {
        public const string NODE_GUID = "27e275e5-d043-4d6f-b82a-b6800bffb0a8";
        public const string NODE_CLASS_NAME = "x*(x,y)";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        private InputBase m_ScalarFloat;
        private InputBase m_Vector2;

        private Vector2Output m_Vector2Output;

        /// <summary>
        /// This holds the last product. A Vector2 defaults to (0,0), so the output reports (0,0)
        /// before the first run.
        /// </summary>
        private Vector2 m_Result;

        public ScalarMultiplyV2Node(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // Five ports, each with a fresh id and a link of NodeTree.INVALID_GUID, passed in
            // MakeIO's parameter order.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public ScalarMultiplyV2Node(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            // Ports are restored by position: Inputs[0] is flow, [1] is the scalar and [2] is the
            // vector, while Outputs[0] is flow and [1] is result. MakeIO must add them in that
            // same order.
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
            Guid scalarInputId, Guid scalarInputRef,
            Guid vectorInputId, Guid vectorInputRef,
            Guid flowOutputId, Guid flowOutputRef,
            Guid vectorOutputId, Guid vectorOutputRef)
        {
            var flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            this.Inputs.Add(flowInput);


            m_ScalarFloat = new InputBase(NodeTree, nodeInstanceGuid, scalarInputId, "x", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_ScalarFloat.OutputReference = scalarInputRef;
            // Int sources can be wired to the scalar as well as Float ones, and it is still read
            // with GetFloat.
            m_ScalarFloat.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.Int
            };
            this.Inputs.Add(m_ScalarFloat);

            m_Vector2 = new InputBase(NodeTree, nodeInstanceGuid, vectorInputId, "(x,y)", NodeFactory.VarType.Vector2, SYMBOL_CIRCLE_FILLED);
            m_Vector2.OutputReference = vectorInputRef;
            this.Inputs.Add(m_Vector2);

            var flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            this.Outputs.Add(flowOutput);

            // The lambda returns m_Result at the moment the output is read, so it always gives the
            // latest run's value.
            m_Vector2Output = new Vector2Output(NodeTree, nodeInstanceGuid, vectorOutputId, () => m_Result);
            m_Vector2Output.DisplayName = "result";
            m_Vector2Output.InputReference = vectorOutputRef;
            this.Outputs.Add(m_Vector2Output);
        }

        public void RunAction()
        {
            var f = m_ScalarFloat.GetFloat();
            var v = m_Vector2.GetVector2();
            // Each component is multiplied by f, so f = 2 and v = (1.5, -3) give (3, -6). The
            // result is stored before Run(), so readers during Run() see it.
            m_Result = f * v;
            Run();
        }
    }
}
