/*
 * Adds two Vector3 inputs component by component when flow arrives, keeps the sum for a result
 * output, and then hands control to the base class Run. MakeIO builds the sockets in a fixed
 * order: flow, x and y as inputs, and flow and result as outputs. The constructor for a new node
 * uses fresh, unconnected identities. The loading constructor uses the saved identities, indexed
 * in that same order. The result output reads the stored vector lazily, so it always shows the
 * last computed sum.
 */
using System;
using UnityEngine;
using WorldBuilder.Nodes.IO;
using WorldBuilder.UI;

namespace WorldBuilder.Nodes
{
    public class AddVector3Node : NodeBase
    {
        public const string NODE_GUID = "56b22f10-c34f-43c6-be58-452dd9315592";
        public const string NODE_CLASS_NAME = "(x,y,z)+(x,y,z)";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        InputBase m_AVector3;
        InputBase m_BVector3;
        Vector3Output m_Vector3Output;
        /// <summary>
        /// Last computed sum; it stays the zero vector until RunAction first runs.
        /// </summary>
        Vector3 m_Result;

        /// <summary>
        /// Fresh identities for all five sockets, each with INVALID_GUID as its reference, so the
        /// node starts with no connections.
        /// </summary>
        public AddVector3Node(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            MakeIO(nodeInstanceGuid,
                Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID
            );
        }
        
        /// <summary>
        /// Saved Inputs[0..2] and Outputs[0..1] must follow the same socket order as MakeIO, or
        /// identities and connections land on the wrong sockets.
        /// </summary>
        public AddVector3Node(NodeTree nodeTree, Worldbuilder.Nodes.FileIO.NodeFile nodeFile, Worldbuilder.Nodes.FileIO.NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            MakeIO(nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
        }

        void MakeIO(Guid nodeInstanceGuid,
            Guid flowInputId, Guid flowInputRef,
            Guid aVectorId, Guid aVectorRef,
            Guid bVectorId, Guid bVectorRef,
            Guid flowOutputId, Guid flowOutputRef,
            Guid vector3OutputId, Guid vector3OutputRef)
        {
            //in
            InputBase flowInput = new InputBase(
                NodeTree,
                nodeInstanceGuid,
                flowInputId,
                "",
                NodeFactory.VarType.Flow,
                SYMBOL_FLOW
            );

            flowInput.OutputReference = flowInputRef;
            // Only the flow input is wired to RunAction; the two vector inputs are just read when
            // flow arrives.
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);
            
            m_AVector3 = new InputBase(
                NodeTree,
                nodeInstanceGuid,
                aVectorId,
                "x",
                NodeFactory.VarType.Vector3,
                SYMBOL_CIRCLE_FILLED
            );

            m_AVector3.OutputReference = aVectorRef;
            Inputs.Add(m_AVector3);
        
            m_BVector3 = new InputBase(
                NodeTree,
                nodeInstanceGuid,
                bVectorId,
                "y",
                NodeFactory.VarType.Vector3,
                SYMBOL_CIRCLE_FILLED
            );

            m_BVector3.OutputReference = bVectorRef;
            Inputs.Add(m_BVector3);

            //out
            OutputBase flowOut = new OutputBase(
                NodeTree,
                nodeInstanceGuid,
                flowOutputId,
                "",
                NodeFactory.VarType.Flow,
                SYMBOL_FLOW
            );

            flowOut.InputReference = flowOutputRef;
            Outputs.Add(flowOut);

            m_Vector3Output = new Vector3Output(
                NodeTree,
                nodeInstanceGuid,
                vector3OutputId,
                () => m_Result,
                false
            );

            m_Vector3Output.InputReference = vector3OutputRef;
            m_Vector3Output.DisplayName = "result";
            Outputs.Add(m_Vector3Output);
        }

        public void RunAction()
        {
            var a = m_AVector3.GetVector3();
            var b = m_BVector3.GetVector3();
            // The sum is per component: (1, 2, 3) + (4, 5, 6) gives (5, 7, 9).
            m_Result = a + b;
            
            // The result is stored before Run is called, so anything Run triggers can already read
            // the new value.
            Run();
        }
    }
}
