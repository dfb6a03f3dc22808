/*
 * Implements a node that blends between two rotations held as Vector4 values when flow reaches it.
 * MakeIO builds the flow, R1, R2 and t inputs, then the flow out and an R output, in the order the
 * saved-entry constructor reads them. RunAction treats each Vector4 as a quaternion's x, y, z, w,
 * clamps t to [0, 1] and interpolates with Unity's Quaternion.Slerp. It stores the result back as
 * a Vector4 before calling Run().
 */
using System;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;
using UnityEngine;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
    public class SlerpVector4 : NodeBase
    {
        public const string NODE_GUID = "86794180-418e-4dca-b9c4-87299433c505";
        public const string NODE_CLASS_NAME = "Slerp(R1,R2,t)";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        private InputBase m_AVector4;
        private InputBase m_BVector4;
        private InputBase m_Scalar;

        private Vector4Output m_ResultOutput;

        /// <summary>
        /// This holds the last blended rotation. It is (0,0,0,0) until the node first runs, and the
        /// R output reports that value before then.
        /// </summary>
        private Vector4 m_Result;

        public SlerpVector4(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // Six ports, each with a fresh id and a link of NodeTree.INVALID_GUID, passed in
            // MakeIO's parameter order.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public SlerpVector4(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            // Ports are restored by position: Inputs[0] is flow, [1] is R1, [2] is R2 and [3] is
            // t, while Outputs[0] is flow and [1] is R. MakeIO must add them in that same order.
            MakeIO(
                nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Inputs[3].Identity, nodeFileEntry.Inputs[3].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid
            );
        }
        private void MakeIO(Guid nodeInstanceGuid,
            Guid flowInputId, Guid flowInputRef,
            Guid aVectorId, Guid aVectorRef,
            Guid bVectorId, Guid bVectorRef,
            Guid scalarId, Guid scalarRef,
            Guid flowOutputId, Guid flowOutputRef,
            Guid resultOutputId, Guid resultOutputRef)
        {
            var flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            this.Inputs.Add(flowInput);

            m_AVector4 = new InputBase(NodeTree, nodeInstanceGuid, aVectorId, "R1", NodeFactory.VarType.Vector4, SYMBOL_CIRCLE_FILLED);
            m_AVector4.OutputReference = aVectorRef;
            this.Inputs.Add(m_AVector4);

            m_BVector4 = new InputBase(NodeTree, nodeInstanceGuid, bVectorId, "R2", NodeFactory.VarType.Vector4, SYMBOL_CIRCLE_FILLED);
            m_BVector4.OutputReference = bVectorRef;
            this.Inputs.Add(m_BVector4);

            // The t input picks a point between R1 and R2. RunAction clamps it, so values outside
            // [0, 1] can be linked here.
            m_Scalar = new InputBase(NodeTree, nodeInstanceGuid, scalarId, "t", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED);
            m_Scalar.OutputReference = scalarRef;
            this.Inputs.Add(m_Scalar);

            var flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            this.Outputs.Add(flowOutput);

            // The lambda reads m_Result when R is queried, so it gives the latest blend.
            m_ResultOutput = new Vector4Output(NodeTree, nodeInstanceGuid, resultOutputId, () => m_Result);
            m_ResultOutput.InputReference = resultOutputRef;
            m_ResultOutput.DisplayName = "R";
            this.Outputs.Add(m_ResultOutput);
        }

        public void RunAction()
        {
            var a = m_AVector4.GetVector4();
            var b = m_BVector4.GetVector4();
            // Components are copied in x, y, z, w order, so a Vector4 wired in must hold a
            // quaternion laid out that way. For example, (0,0,0,1) is the identity rotation.
            var a_quat = new Quaternion(a.x, a.y, a.z, a.w);
            var b_quat = new Quaternion(b.x, b.y, b.z, b.w);
            // The clamp keeps the blend from overshooting: t = 1.5 becomes 1 and gives R2's
            // rotation, and t = -0.2 becomes 0 and gives R1's.
            var t = Math.Clamp(m_Scalar.GetFloat(), 0, 1);
            var c = Quaternion.Slerp(a_quat, b_quat, t);
            // The quaternion is converted back to a Vector4 so it can travel through the Vector4
            // output in the same x, y, z, w layout the inputs use.
            m_Result = new Vector4(c.x, c.y, c.z, c.w);
            Run();
        }
    }
}
