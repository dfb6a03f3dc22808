/*
 * Implements a node that multiplies two numbers when flow reaches it and exposes the product on a
 * float output. Both constructors end in MakeIO, which builds the ports in a fixed order: flow in,
 * x and y, then flow out and result. RunAction reads x and y, stores x*y in m_Result and calls
 * Run(). The result output reads m_Result through a lambda, so it reports the last computed
 * product.
 */
using System;
using System.Collections.Generic;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;

namespace WorldBuilder.Nodes
{
    public class MultiplyNode : NodeBase
    {
        public const string NODE_GUID = "5312b2ae-478d-4938-b403-42ad28758823";
        public const string NODE_CLASS_NAME = "x*y";
        
        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        private InputBase m_AFloat;
        private InputBase m_BFloat;

        private FloatOutput m_FloatOutput;

        /// <summary>
        /// This holds the last product. It stays 0 until the node first runs, so the result output
        /// reads 0 before then.
        /// </summary>
        private float m_Result;

        public MultiplyNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // Five ports, each with a fresh id and a link of NodeTree.INVALID_GUID. The argument
            // pairs follow MakeIO's parameter order.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,Guid.NewGuid(), NodeTree.INVALID_GUID,Guid.NewGuid(),NodeTree.INVALID_GUID,Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public MultiplyNode(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            // Ports are restored by position: Inputs[0] is flow, [1] is x and [2] is y, while
            // Outputs[0] is flow and [1] is result. Reordering the Add calls in MakeIO would pair
            // saved ids and links with the wrong ports.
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
            Guid aInputId, Guid aInputRef,
            Guid bInputId, Guid bInputRef,
            Guid flowOutputId, Guid flowOutputRef,
            Guid resultOutputId, Guid resultOutputRef)
        {
            var flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            this.Inputs.Add(flowInput);


            m_AFloat = new InputBase(NodeTree, nodeInstanceGuid, aInputId, "x", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_AFloat.OutputReference = aInputRef;
            // Int sources can be wired to x as well as Float ones, and the value is still read
            // with GetFloat.
            m_AFloat.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.Int
            };
            this.Inputs.Add(m_AFloat);

            m_BFloat = new InputBase(NodeTree, nodeInstanceGuid, bInputId, "y", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_BFloat.OutputReference = bInputRef;
            m_BFloat.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.Int
            };
            this.Inputs.Add(m_BFloat);

            var flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            this.Outputs.Add(flowOutput);

            // The lambda reads m_Result when the output is queried, not when it is built, so each
            // later run's product is seen without rebuilding the output.
            m_FloatOutput = new FloatOutput(NodeTree, nodeInstanceGuid, resultOutputId, () => m_Result);
            m_FloatOutput.InputReference = resultOutputRef;
            m_FloatOutput.DisplayName = "result";
            this.Outputs.Add(m_FloatOutput);
        }

        public void RunAction()
        {
            var a = m_AFloat.GetFloat();
            var b = m_BFloat.GetFloat();
            // For example, x = 2.5 and y = 4 give 10. The product is stored before Run(), so
            // anything that reads the result output during Run() sees this run's value.
            m_Result = a * b;
            Run();
        }

    }
}
