/*
 * Linearly interpolates between two Vector3 inputs by a float t when the flow input fires, and
 * caches the result for a Vector3 output. RunAction clamps t to 0..1, calls Vector3.Lerp and
 * stores the answer in m_Result, which the output getter returns until the next run. The node has
 * no extra data, so the loading constructor takes only the file entry and rebuilds four inputs and
 * two outputs from it by position.
 */
using System;

using UnityEngine;

using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
    public class LerpVector3 : NodeBase
    {
        public const string NODE_GUID = "f8d24fc2-2ebd-426a-8a89-cf235d2a4f13";
        public const string NODE_CLASS_NAME = "Lerp(V3a,V3b,t)";

        public override Guid NodeClassGuid { get => Guid.Parse(NODE_GUID); }
        public override string NodeClassName { get => NODE_CLASS_NAME; }

        InputBase m_AVector3;
        InputBase m_BVector3;
        InputBase m_Scalar;
        Vector3Output m_ResultOutput3;

        /// <summary>
        /// Last computed value; it stays Vector3.zero until a run completes the lerp.
        /// </summary>
        Vector3 m_Result;

        public LerpVector3(NodeTree nodeTree, Guid nodeInstanceGuid)
            : base(nodeTree, nodeInstanceGuid)
        {
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), 
                NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public LerpVector3(NodeTree nodeTree, NodeFileEntry nodeFileEntry)
            : base(nodeTree, nodeFileEntry.Identity)
        {
            // Entry order is flow, V3a, V3b, t for inputs and flow, V3 for outputs, the order
            // MakeIO adds them. Reordering those Add calls would attach saved connections to the
            // wrong ports.
            MakeIO(nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Inputs[3].Identity, nodeFileEntry.Inputs[3].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
        }

        void MakeIO(Guid nodeInstanceGuid, Guid flowInputId, Guid flowInputRef, Guid aVectorId, Guid aVectorRef, 
            Guid bVectorId, Guid bVectorRef, Guid scalarId, Guid scalarRef, 
            Guid flowOutputId, Guid flowOutputRef, Guid resultOutput3Id, Guid resultOutput3Ref)
        {
            InputBase flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);

            m_AVector3 = new InputBase(NodeTree, nodeInstanceGuid, aVectorId, "V3a", NodeFactory.VarType.Vector3, SYMBOL_CIRCLE_FILLED);
            m_AVector3.OutputReference = aVectorRef;
            Inputs.Add(m_AVector3);

            m_BVector3 = new InputBase(NodeTree, nodeInstanceGuid, bVectorId, "V3b", NodeFactory.VarType.Vector3, SYMBOL_CIRCLE_FILLED);
            m_BVector3.OutputReference = bVectorRef;
            Inputs.Add(m_BVector3);

            m_Scalar = new InputBase(NodeTree, nodeInstanceGuid, scalarId, "t", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_Scalar.OutputReference = scalarRef;
            Inputs.Add(m_Scalar);

            OutputBase flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            Outputs.Add(flowOutput);

            // Reads the cached m_Result, so connected nodes see the value from the last run rather
            // than a fresh lerp.
            m_ResultOutput3 = new Vector3Output(NodeTree, nodeInstanceGuid, resultOutput3Id, () => { return m_Result; }, false);
            m_ResultOutput3.InputReference = resultOutput3Ref;
            m_ResultOutput3.DisplayName = "V3";
            Outputs.Add(m_ResultOutput3);
        }

        public void RunAction()
        {
            // If the two inputs report different Types, the lerp is skipped but Run still fires,
            // and m_Result keeps its previous value.
            if (m_AVector3.Type != m_BVector3.Type)
            {
                Run();
                return;
            }
            // t is clamped first: t = 1.5 becomes 1 and yields V3b, and t = -2 becomes 0 and
            // yields V3a.
            float t = Math.Clamp(m_Scalar.GetFloat(), 0, 1);
            Vector3 v3a = m_AVector3.GetVector3();
            Vector3 v3b = m_BVector3.GetVector3();
            // Example: V3a (0,0,0), V3b (4,8,0) and t 0.25 give (1,2,0).
            m_Result = Vector3.Lerp(v3a, v3b, t);
            // Run follows the store, so whatever it triggers reads the new result.
            Run();
        }
    }
}
