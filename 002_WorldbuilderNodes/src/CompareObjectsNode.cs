/*
 * Tells whether two game-object inputs refer to the same object by comparing the GUIDs those
 * inputs return. Unlike the float comparison, the bool output computes its value through IsEqual
 * each time it is read instead of caching it. RunAction therefore does no work beyond calling Run,
 * and the result follows the inputs even between flow runs. The node saves no extra data, only its
 * port identities and connections.
 */
using System;

using UnityEngine;
using UnityEngine.UIElements;

using Worldbuilder.Nodes.FileIO;
using WorldBuilder.UI;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
    public class CompareObjectsNode : NodeBase
    {
        public const string NODE_GUID = "e6ddc5a8-4edc-4f35-9961-183fe5f3320d";
        public const string NODE_CLASS_NAME = "Is Identical (objA, objB)";

        public override Guid NodeClassGuid { get => Guid.Parse(NODE_GUID); }
        public override string NodeClassName { get => NODE_CLASS_NAME; }

        InputBase m_AInput;
        InputBase m_BInput;
        OutputBase m_BoolOutput;

        public CompareObjectsNode(NodeTree nodeTree, Guid nodeInstanceGuid)
            : base(nodeTree, nodeInstanceGuid)
        {
            // Five fresh port GUIDs, each left unconnected with INVALID_GUID.
            MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
                Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }

        public CompareObjectsNode(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry)
            : base(nodeTree, nodeFileEntry.Identity)
        {
            // Saved ports map by position: inputs are flow, a, b and outputs are flow, result,
            // matching the order MakeIO adds them, so that order must stay fixed.
            MakeIO(nodeFileEntry.Identity,
                nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
                nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
        }


        void MakeIO(Guid nodeInstanceGuid, Guid flowInputId, Guid flowInputRef, 
            Guid aInputId, Guid aInputRef, Guid bInputId, Guid bInputRef,
            Guid flowOutputId, Guid flowOutputRef, Guid boolOutputId, Guid boolOutputRef)
        {
            InputBase flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowInput.OutputReference = flowInputRef;
            flowInput.RunAction = RunAction;
            Inputs.Add(flowInput);

            // Both object inputs are typed GameObject, and IsEqual reads each one with
            // GetGameObjectId.
            m_AInput = new InputBase(NodeTree, nodeInstanceGuid, aInputId, "a", NodeFactory.VarType.GameObject, SYMBOL_CIRCLE_FILLED);
            m_AInput.OutputReference = aInputRef;
            Inputs.Add(m_AInput);

            m_BInput = new InputBase(NodeTree, nodeInstanceGuid, bInputId, "b", NodeFactory.VarType.GameObject, SYMBOL_CIRCLE_FILLED);
            m_BInput.OutputReference = bInputRef;
            Inputs.Add(m_BInput);

            OutputBase flowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            flowOutput.InputReference = flowOutputRef;
            Outputs.Add(flowOutput);

            // IsEqual runs on every read of this output, not once per flow run, so no result field
            // is kept.
            m_BoolOutput = new BoolOutput(NodeTree, nodeInstanceGuid, boolOutputId, () => { return IsEqual(); }, false);
            m_BoolOutput.DisplayName = "result";
            m_BoolOutput.InputReference = boolOutputRef;
            Outputs.Add(m_BoolOutput);
        }

        public void RunAction()
        {
            // There is nothing to compute here, because the output is evaluated when it is read.
            Run();
        }

        bool IsEqual()
        {
            Guid leftHandValue = m_AInput.GetGameObjectId();
            Guid rightHandValue = m_BInput.GetGameObjectId();
            // Only the returned ids are compared; nothing else about the objects is looked at.
            return leftHandValue == rightHandValue;
        }
    }
}
