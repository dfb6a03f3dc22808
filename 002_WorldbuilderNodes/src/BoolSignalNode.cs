/*
 * Writes and reads one Bool signal as a flow step. When flow arrives on the first input, the node
 * sets the signal to the value on its Value input and then runs on. Its Value output reads the
 * signal's current value. The signal is found by Guid once, during construction, and cached. The
 * Guid is saved as extra data and parsed back on load, and InsertVisual uses the signal's name as
 * the title.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Signals;

namespace WorldBuilder.Nodes
{
    public class BoolSignalNode : NodeBase
    {
        public const string NODE_GUID = "95cc31a3-f076-4af5-a8d9-b7b9cdb0fca4";
        public const string NODE_CLASS_NAME = "Bool Signal";

        OutputBase m_FlowOutput;
        BoolOutput m_BoolOutput;
        InputBase m_BoolInput;

        Guid m_VarGuid;
        BoolSignal m_BoolSignal;

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        // These instance constructors are used by the SearchDialog window.
        public BoolSignalNode( NodeTree nodeTree, Guid varGuid ) : base(nodeTree, System.Guid.NewGuid())
        {
            // Set before MakeIO, because MakeIO looks the signal up by this Guid.
            m_VarGuid = varGuid;
            MakeIO( this.NodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
        }

        // This instance constructors is used when loading from .node file
        public BoolSignalNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base(nodeTree, nodeFileEntry.Identity)
        {
            var varGuidString = nodeFileEntry.ExtraDataStringId == NodeTree.INVALID_GUID ? "00000000-0000-0000-0000-000000000000" : nodeFile.StringList[nodeFileEntry.ExtraDataStringId];
            m_VarGuid = Guid.Parse( varGuidString );
            
            // Ports are read by position, so Inputs[0]/[1] and Outputs[0]/[1] must keep the
            // flow-then-Value order in which MakeIO adds them.
            MakeIO( nodeFileEntry.Identity, nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
                                                 nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
                                                 nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                                                 nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid );
        }

        void MakeIO( Guid nodeInstanceGuid, Guid flowInputId, Guid flowInputRef, Guid boolInputId, Guid boolInputRef, Guid flowOutputId, Guid flowOutputRef, Guid boolOutputId, Guid boolOutputRef )
        {
            var inputFlow = new InputBase(this.NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            inputFlow.OutputReference = flowInputRef;
            // Flow arriving on this input calls RunAction, which is the only place the signal is
            // written.
            inputFlow.RunAction = RunAction;
            Inputs.Add( inputFlow );

            m_BoolInput = new InputBase(this.NodeTree, nodeInstanceGuid, boolInputId, "Value", NodeFactory.VarType.Bool, SYMBOL_CIRCLE_FILLED);
            m_BoolInput.OutputReference = boolInputRef;
            Inputs.Add(m_BoolInput);

            m_FlowOutput = new OutputBase(this.NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            m_FlowOutput.InputReference = flowOutputRef;
            Outputs.Add(m_FlowOutput);

            // GetValue is this output's value source, so each read asks the cached signal for its
            // current Value rather than a copy held by the node.
            m_BoolOutput = new BoolOutput(this.NodeTree, nodeInstanceGuid, boolOutputId, GetValue, false);
            m_BoolOutput.InputReference = boolOutputRef;
            m_BoolOutput.DisplayName = "Value";
            Outputs.Add(m_BoolOutput);

            // If the Guid is not found, or maps to a signal that is not a BoolSignal, m_BoolSignal
            // stays null; RunAction then skips the write and GetValue returns false.
            m_BoolSignal = SignalsManager.Instance.GetValueByGuid( m_VarGuid ) as BoolSignal;
            if ( m_BoolSignal == null )
            {
                Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
            }
        }

        public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, UnityEngine.Vector2 position)
        {
            base.InsertVisual(visualizer, root, position);

            // Update visual settings in NodeTreeVisualizer, if any exist
            if ( m_BoolSignal != null )
            {
                Title = m_BoolSignal.Name;
            }   
        }

        public override string GetExtraData( NodeFile nodeFile )
        {
            return m_VarGuid.ToString();
        }

        void RunAction()
        {
            // The Value input is read only when flow arrives. With no signal the write is skipped,
            // but Run still continues the flow.
            m_BoolSignal?.ChangeValue( m_BoolInput.GetBool() );

            Run();
        }

        bool GetValue()
        {
            // This looks the Guid up again besides checking the cached m_BoolSignal. The two can
            // disagree if signals change after construction.
            if ( SignalsManager.Instance.GetValueByGuid( m_VarGuid ) == null || m_BoolSignal == null )
            {
                Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
                // Callers get false both when the signal is missing and when it holds false; only
                // the log tells the two apart.
                return false;
            }
            
            return m_BoolSignal.Value;
        }
    }
}
