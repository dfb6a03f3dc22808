/*
 * Turns changes of one Bool signal into flow. The node looks the signal up by Guid and subscribes
 * to its change event; on each change it stores the old and new values and runs. Its three outputs
 * are, in order, a flow output and Old Value and New Value bool outputs, whose getters read the
 * stored pair. The signal Guid is saved as the node's extra data and parsed back on load, and
 * InsertVisual titles the node with the signal's name.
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
    public class BoolSignalEventNode : NodeBase
    {
        public const string NODE_GUID = "c6eae7fa-1bd8-44c1-a64d-7acf9c484950";
        public const string NODE_CLASS_NAME = "Bool Signal Event";

        OutputBase m_FlowOutput;
        BoolOutput m_OldValueOutput;
        BoolOutput m_NewValueOutput;

        Guid m_VarGuid;
        bool m_OldValue;
        bool m_NewValue;

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        // These instance constructors are used by the SearchDialog window.
        public BoolSignalEventNode( NodeTree nodeTree, Guid varGuid ) : base(nodeTree, System.Guid.NewGuid())
        {
            // The signal Guid is kept so GetExtraData can save it and InsertVisual can look the
            // signal up again.
            m_VarGuid = varGuid;
            MakeIO( this.NodeInstanceGuid, varGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
        }

        // This instance constructors is used when loading from .node file
        public BoolSignalEventNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base(nodeTree, nodeFileEntry.Identity)
        {
            // When no extra data string was stored, a literal Guid string is parsed instead, so
            // StringList is never indexed with INVALID_GUID.
            var varGuidString = nodeFileEntry.ExtraDataStringId == NodeTree.INVALID_GUID ? "00000000-0000-0000-0000-000000000000" : nodeFile.StringList[nodeFileEntry.ExtraDataStringId];
            m_VarGuid = Guid.Parse( varGuidString );

            // Outputs are read by position and must match the order in which MakeIO adds them:
            // flow, Old Value, New Value.
            MakeIO( nodeFileEntry.Identity, m_VarGuid,
                    nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid,
                    nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid,
                    nodeFileEntry.Outputs[2].Identity, nodeFileEntry.Outputs[2].ConnectionGuid );
        }

        void MakeIO( Guid nodeInstanceGuid, Guid varGuid, Guid flowOutputId, Guid flowOutputRef, Guid oldValueOutputId, Guid oldValueOutputRef, Guid newValueOutputId, Guid newValueOutputRef )
        {
            m_FlowOutput = new OutputBase(this.NodeTree, nodeInstanceGuid, flowOutputId, "On Value Changed", NodeFactory.VarType.Flow, SYMBOL_FLOW);
            m_FlowOutput.InputReference = flowOutputRef;
            Outputs.Add(m_FlowOutput);

            // GetOldValue is this output's value source, so it reports whatever OnValueChanged
            // last stored, and false before the first change.
            m_OldValueOutput = new BoolOutput(this.NodeTree, nodeInstanceGuid, oldValueOutputId, GetOldValue, false);
            m_OldValueOutput.InputReference = oldValueOutputRef;
            m_OldValueOutput.DisplayName = "Old Value";
            Outputs.Add(m_OldValueOutput);

            m_NewValueOutput = new BoolOutput(this.NodeTree, nodeInstanceGuid, newValueOutputId, GetNewValue, false);
            m_NewValueOutput.InputReference = newValueOutputRef;
            m_NewValueOutput.DisplayName = "New Value";
            Outputs.Add(m_NewValueOutput);

            // The node subscribes during construction and never unsubscribes, so the signal keeps
            // this node alive and goes on calling it; a deleted node's Run passes no flow.
            if ( SignalsManager.Instance.GetValueByGuid( varGuid ) is BoolSignal boolSignal )
            {
                boolSignal.OnValueChanged += OnValueChanged;
            }
            else
            {
                Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
            }
        }

        public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, UnityEngine.Vector2 position)
        {
            base.InsertVisual(visualizer, root, position);

            if ( SignalsManager.Instance.GetValueByGuid( m_VarGuid ) is BoolSignal boolSignal )
            {
                Title = boolSignal.Name;
            }   
        }

        void OnValueChanged( bool oldValue, bool newValue )
        {
            // Both values are stored before RunAction, so nodes reading the Old Value and New
            // Value outputs during the run see the pair that triggered it.
            m_OldValue = oldValue;
            m_NewValue = newValue;
            RunAction();
        }

        public void RunAction()
        {
            Run();
        }

        bool GetOldValue()
        {
            return m_OldValue;
        }

        bool GetNewValue()
        {
            return m_NewValue;
        }

        /// <summary>
        /// Saved as this node's extra data; the loading constructor parses a Guid back from the
        /// entry's extra data string.
        /// </summary>
        public override string GetExtraData( NodeFile nodeFile )
        {
            return m_VarGuid.ToString();
        }
    }
}
