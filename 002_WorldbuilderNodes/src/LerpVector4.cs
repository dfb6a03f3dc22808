/*
 * Interpolates between two Vector4 inputs by a float t when the flow input fires, and caches the
 * result for a Vector4 output. It is built like the Vector3 lerp node, with two differences. Both
 * vector inputs add Color to their CompatibleTypes list, and RunAction reads the inputs without
 * comparing their Types first. m_Result is read by the output getter and changes only on a flow
 * run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
    public class LerpVector4 : NodeBase
    {
        public const string NODE_GUID = "e43bb84b-b264-480b-87b6-25ec6083d18c";
        public const string NODE_CLASS_NAME = "Lerp(V4a,V4b,t)";

        public override Guid NodeClassGuid { get => Guid.Parse(NODE_GUID); }
        public override string NodeClassName { get => NODE_CLASS_NAME; }

        InputBase m_AVector4;
        InputBase m_BVector4;
        InputBase m_Scalar;
        Vector4Output m_ResultOutput4;

        /// <summary>
        /// Vector4.zero until the first run stores a lerp result.
        /// </summary>
        Vector4 m_Result;

        public LerpVector4(NodeTree nodeTree, Guid nodeInstanceGuid)
            : base(nodeTree, nodeInstanceGuid)
        {
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), 
                NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public LerpVector4(NodeTree nodeTree, NodeFileEntry nodeFileEntry)
            : base(nodeTree, nodeFileEntry.Identity)
        {
            // Ports are read by position: inputs are flow, V4a, V4b, t and outputs are flow, V4.
            // Reordering MakeIO's Add calls would attach saved connections to the wrong ports.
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
            Guid flowOutputId, Guid flowOutputRef, Guid resultOutput4Id, Guid resultOutput4Ref)
        {
            InputBase flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);

            m_AVector4 = new InputBase(NodeTree, nodeInstanceGuid, aVectorId, "V4a", NodeFactory.VarType.Vector4, SYMBOL_CIRCLE_FILLED);
            m_AVector4.OutputReference = aVectorRef;
            // Adds Color to this input's CompatibleTypes alongside its declared Vector4 type; the
            // value is still read with GetVector4 in RunAction.
            m_AVector4.CompatibleTypes = new List<NodeFactory.VarType> { NodeFactory.VarType.Color };
            Inputs.Add(m_AVector4);

            m_BVector4 = new InputBase(NodeTree, nodeInstanceGuid, bVectorId, "V4b", NodeFactory.VarType.Vector4, SYMBOL_CIRCLE_FILLED);
            m_BVector4.OutputReference = bVectorRef;
            // The same Color entry is given to the second vector input, so both ends of the lerp
            // accept the same types.
            m_BVector4.CompatibleTypes = new List<NodeFactory.VarType> { NodeFactory.VarType.Color };
            Inputs.Add(m_BVector4);

            m_Scalar = new InputBase(NodeTree, nodeInstanceGuid, scalarId, "t", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_Scalar.OutputReference = scalarRef;
            Inputs.Add(m_Scalar);

            OutputBase flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            Outputs.Add(flowOutput);

            // The getter returns the cached m_Result, not a fresh lerp, so reads between flow runs
            // see the previous value.
            m_ResultOutput4 = new Vector4Output(NodeTree, nodeInstanceGuid, resultOutput4Id, () => { return m_Result; }, false);
            m_ResultOutput4.InputReference = resultOutput4Ref;
            m_ResultOutput4.DisplayName = "V4";
            Outputs.Add(m_ResultOutput4);
        }

        public void RunAction()
        {
            // The clamp keeps t within 0..1. Example: t = 0.5 between (0,0,0,0) and (2,4,6,8)
            // gives (1,2,3,4), and t = 3 is treated as 1, giving V4b.
            float t = Math.Clamp(m_Scalar.GetFloat(), 0, 1);
            Vector4 v4a = m_AVector4.GetVector4();
            Vector4 v4b = m_BVector4.GetVector4();
            m_Result = Vector4.Lerp(v4a, v4b, t);
            // Run is called after m_Result is stored, so anything it triggers reads the new
            // result.
            Run();
        }
    }
}
