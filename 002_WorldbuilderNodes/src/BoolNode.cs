/*
 * Builds a boolean variable node whose ports depend on its mode. In setter mode it has one Bool
 * input, and in getter mode one Bool output that carries the stored value. One constructor makes a
 * fresh node with new port Guids and no connections. The other rebuilds a saved node, taking its
 * mode, port Guids, connections and value from a NodeFileEntry and the file's BoolList. Both go
 * through MakeIO, and once the node is placed in the visualizer, InsertVisual shows the stored
 * value.
 */
using UnityEngine.UIElements;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;
using System;

namespace WorldBuilder.Nodes
{
    public class BoolNode : NodeBase
    {
        /// <summary>
        /// Fixed identity of this node class; NodeClassGuid parses it on each access instead of
        /// caching a Guid.
        /// </summary>
        public const string NODE_GUID = "2fbfaade-e116-4c28-9999-1c24e8fdfb2b";
        public const string NODE_CLASS_NAME = "Boolean";

        BoolOutput m_BoolOutput;
        InputBase m_BoolInput;
        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        // These instance constructors are used by the SearchDialog window.
        public BoolNode( NodeTree nodeTree, Guid nodeInstanceGuid, bool v = true, VarMode varMode = VarMode.editable ) : base(nodeTree, nodeInstanceGuid)
        {
            // The mode is assigned before MakeIO, whose IsSetter and IsGetter branches decide
            // which ports exist.
            VariableMode = varMode;
            MakeIO( nodeInstanceGuid, v, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
        }

        // This instance constructors is used when loading from .node file
        public BoolNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base(nodeTree, nodeFileEntry.Identity)
        {
            // Nodes loaded from a file take the mode they were saved with.
            VariableMode = nodeFileEntry.VarMode;
            // Port data is read by position. Inputs[0] and Outputs[0] are used only when the
            // matching role exists, and the value is looked up in BoolList by the output's Guid.
            // For a role the node lacks, INVALID_GUID is passed and the value defaults to false.
            MakeIO( nodeFileEntry.Identity,
                    IsGetter ? nodeFile.BoolList[nodeFileEntry.Outputs[0].Identity] : false,
                    IsSetter ? nodeFileEntry.Inputs[0].Identity : NodeTree.INVALID_GUID,
                    IsSetter ? nodeFileEntry.Inputs[0].ConnectionGuid : NodeTree.INVALID_GUID,
                    IsGetter ? nodeFileEntry.Outputs[0].Identity : NodeTree.INVALID_GUID,
                    IsGetter ? nodeFileEntry.Outputs[0].ConnectionGuid : NodeTree.INVALID_GUID
                    );
        }

        void MakeIO( Guid nodeInstanceGuid, bool boolValue, Guid inputId, Guid inputRef, Guid outputId, Guid outputRef )
        {
            if ( IsSetter )
            {
                m_BoolInput = new InputBase( this.NodeTree, nodeInstanceGuid, inputId, NODE_CLASS_NAME, NodeFactory.VarType.Bool, NodeBase.SYMBOL_CIRCLE_FILLED );
                m_BoolInput.OutputReference = inputRef;
                Inputs.Add( m_BoolInput );
            }
            if ( IsGetter )
            {
                m_BoolOutput = new BoolOutput( this.NodeTree, nodeInstanceGuid, outputId, null, true );
                m_BoolOutput.BoolValue = boolValue;
                m_BoolOutput.InputReference = outputRef;
                Outputs.Add( m_BoolOutput );
            }
            CanEditTitle = true;
        }

        // Called when added to NodeTree
        public override void InsertVisual( NodeTreeVisualizer visualizer, VisualElement root, UnityEngine.Vector2 position )
        {
            base.InsertVisual(visualizer, root, position);

            // Update visual settings in NodeTreeVisualizer, if any exist
            if ( IsEditable )
            {
                m_BoolOutput.SetValueWithoutNotify( m_BoolOutput.BoolValue );
            }
        }
    }
}
