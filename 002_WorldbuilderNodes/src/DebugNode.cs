/*
 * Defines a graph node that writes a value to the Unity console when flow reaches it. Either
 * constructor ends in MakeIO, which builds one flow input, one text input and one flow output. The
 * flow input's RunAction logs the text and then calls Run().
 */
using System.Collections.Generic;
using WorldBuilder.Nodes.IO;
using Newtonsoft.Json.Linq;
using Worldbuilder.Nodes.FileIO;
using System;
using WorldBuilder.UI;

namespace WorldBuilder.Nodes
{
    public class DebugNode : NodeBase
    {
        /// <summary>
        /// This is the fixed id for this node kind, parsed into NodeClassGuid each time that
        /// property is read, so every read gives the same Guid.
        /// </summary>
        public const string NODE_GUID = "a3a75ccb-ebd1-46a7-934d-d4243280a056";
        public const string NODE_CLASS_NAME = "Debug";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        private InputBase m_StringInput;
        private OutputBase m_FlowOutput;

        public DebugNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // A new node gets a fresh id for each of its three ports, and each port's link starts
            // as NodeTree.INVALID_GUID.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public DebugNode(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity) { 
            // Saved ports are read by position, so Inputs[0] must be the flow input and Inputs[1]
            // the text input, matching the order MakeIO adds them. An entry with fewer ports makes
            // the indexing throw.
            MakeIO(
                nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid
            );
        }
        private void MakeIO(Guid nodeInstanceGuid,
            Guid flowInputId, Guid flowInputRef,
            Guid stringInputId, Guid stringInputRef,
            Guid flowOutputId, Guid flowOutputRef)
        {
            var flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            // This hooks RunAction to the flow port, and it is the only place the node's action is
            // attached.
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);

            m_StringInput = new InputBase(NodeTree, nodeInstanceGuid, stringInputId, "text", NodeFactory.VarType.String, SYMBOL_CIRCLE_FILLED);
            // Besides strings, the text port accepts these types, so a link from any of them can
            // be wired here and logged through GetString.
            m_StringInput.CompatibleTypes = new List<NodeFactory.VarType> {
                NodeFactory.VarType.GameObject,
                NodeFactory.VarType.Float,
                NodeFactory.VarType.Bool,
                NodeFactory.VarType.Int,
                NodeFactory.VarType.Vector2,
                NodeFactory.VarType.Vector3,
                NodeFactory.VarType.Vector4
            };
            m_StringInput.OutputReference = stringInputRef;
            Inputs.Add(m_StringInput);

            m_FlowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            m_FlowOutput.InputReference = flowOutputRef;
            Outputs.Add(m_FlowOutput);
        }

        public void RunAction()
        {
            // The message is logged before Run() is called, so it appears ahead of anything Run()
            // goes on to do.
            UnityEngine.Debug.Log(m_StringInput.GetString());
            Run();
        }
    }
}
