/*
 * Adds two float inputs when flow reaches the node, keeps the sum for a result output, then passes
 * flow on. Both constructors go through MakeIO, which builds three inputs (flow, x, y) and two
 * outputs (flow, result) in a fixed order. The loading constructor depends on that order to pair
 * each saved socket with its identity and connection. The result output reads the stored sum when
 * it is asked, so it reports the value from the most recent run.
 */
using System;
using WorldBuilder.Nodes.IO;
using WorldBuilder.UI;

namespace WorldBuilder.Nodes
{
    public class AddFloatNode : NodeBase
    {
        public const string NODE_GUID = "491c5a5c-82c7-447e-a677-9da62a0e92bd";
        public const string NODE_CLASS_NAME = "x+y";

        /// <summary>
        /// The GUID string is parsed again on every read of this property.
        /// </summary>
        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        InputBase m_AFloat;
        InputBase m_BFloat;
        FloatOutput m_FloatOutput;
        /// <summary>
        /// Last computed sum; it stays 0 until RunAction first runs, and the result output returns
        /// whatever is stored here.
        /// </summary>
        float m_Result;

        /// <summary>
        /// New node: every socket gets a fresh identity and starts unconnected, with INVALID_GUID
        /// as its reference.
        /// </summary>
        public AddFloatNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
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
        /// Rebuilds a saved node: Inputs[0..2] become flow, x and y, and Outputs[0..1] become flow
        /// and result, matching the order MakeIO adds them; a saved entry with fewer sockets throws
        /// on the index.
        /// </summary>
        public AddFloatNode(NodeTree nodeTree, Worldbuilder.Nodes.FileIO.NodeFile nodeFile, Worldbuilder.Nodes.FileIO.NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            MakeIO(nodeFileEntry.Identity,
                    nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                    nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                    nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                    nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                    nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid
                    );
        }

        void MakeIO(Guid nodeInstanceGuid,
            Guid flowInputId, Guid flowInputRef,
            Guid aFloatId, Guid aFloatRef,
            Guid bFloatId, Guid bFloatRef,
            Guid flowOutputId, Guid flowOutputRef,
            Guid floatOutputId, Guid floatOutputRef)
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
            // Only the flow input carries RunAction, so arriving flow is what triggers the
            // addition.
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);
            
            m_AFloat = new InputBase(
                NodeTree,
                nodeInstanceGuid,
                aFloatId,
                "x",
                NodeFactory.VarType.Float,
                SYMBOL_CIRCLE_FILLED
            );

            m_AFloat.OutputReference = aFloatRef;
            Inputs.Add(m_AFloat);
        
            m_BFloat = new InputBase(
                NodeTree,
                nodeInstanceGuid,
                bFloatId,
                "y",
                NodeFactory.VarType.Float,
                SYMBOL_CIRCLE_FILLED
            );

            m_BFloat.OutputReference = bFloatRef;
            Inputs.Add(m_BFloat);
            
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

            m_FloatOutput = new FloatOutput(
                NodeTree,
                nodeInstanceGuid,
                floatOutputId,
                () => m_Result,
                false
            );

            m_FloatOutput.InputReference = floatOutputRef;
            m_FloatOutput.DisplayName = "result";
            Outputs.Add(m_FloatOutput);
        }

        public void RunAction()
        {
            // Example: x = 1.5 and y = 2.25 leave m_Result at 3.75 before flow continues.
            var a = m_AFloat.GetFloat();
            var b = m_BFloat.GetFloat();
            m_Result = a + b;

            // The sum is stored before flow moves on, so whatever runs next already sees the new
            // result; when no next input is found, nothing further runs.
            var nextFlow = FindNextRunInput();
            nextFlow?.RunAction.Invoke();
        }
    }
}
