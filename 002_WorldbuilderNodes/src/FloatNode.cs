/*
 * Builds a float variable node that picks its ports from its mode: in setter mode it gets one
 * Float input, and in getter mode one Float output holding the value. New nodes default to literal
 * mode and 0. Loaded nodes take their mode, port Guids, connections and value from the entry and
 * the file's FloatList. The title is editable in both cases, and InsertVisual writes the value
 * into the output's text field.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes.IO;
using Worldbuilder.Nodes.FileIO;

namespace WorldBuilder.Nodes
{
    public class FloatNode : NodeBase
    {
        public const string NODE_GUID = "75e02e6c-1985-41ac-8290-fa7666209b61";
        public const string NODE_CLASS_NAME = "Float";

        FloatOutput m_FloatOutput;
        InputBase m_FloatInput;
        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        // These instance constructors are used by the SearchDialog window.
        public FloatNode( NodeTree nodeTree, Guid nodeInstanceGuid, float v = 0.0f, VarMode varMode = VarMode.literal ) : base(nodeTree, nodeInstanceGuid)
        {
            VariableMode = varMode;
            MakeIO( nodeInstanceGuid, v, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
            CanEditTitle = true;
        }

        // This instance constructors is used when loading from .node file
        public FloatNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base(nodeTree, nodeFileEntry.Identity)
        {
            VariableMode = nodeFileEntry.VarMode;
            // Only the ports for the saved roles are read from the entry; the rest get
            // INVALID_GUID, and the value defaults to 0 when there is no output.
            MakeIO( nodeFileEntry.Identity,
                    IsGetter ? nodeFile.FloatList[nodeFileEntry.Outputs[0].Identity] : 0.0f,
                    IsSetter ? nodeFileEntry.Inputs[0].Identity : NodeTree.INVALID_GUID,
                    IsSetter ? nodeFileEntry.Inputs[0].ConnectionGuid : NodeTree.INVALID_GUID,
                    IsGetter ? nodeFileEntry.Outputs[0].Identity : NodeTree.INVALID_GUID,
                    IsGetter ? nodeFileEntry.Outputs[0].ConnectionGuid : NodeTree.INVALID_GUID
                    );
            
            CanEditTitle = true;
        }

        void MakeIO( Guid nodeInstanceGuid, float v, Guid floatInputId, Guid floatInputRef, Guid floatOutputId, Guid floatOutputRef )
        {
            if ( IsSetter )
            {
                m_FloatInput = new InputBase( this.NodeTree, nodeInstanceGuid, floatInputId, NODE_CLASS_NAME, NodeFactory.VarType.Float, NodeBase.SYMBOL_CIRCLE_FILLED );
                m_FloatInput.OutputReference = floatInputRef;
                Inputs.Add( m_FloatInput );
            }
            if ( IsGetter )
            {
                // The editable flag follows the node's mode, so only editable float nodes pass
                // true here.
                m_FloatOutput = new FloatOutput( this.NodeTree, nodeInstanceGuid, floatOutputId, null, IsEditable );
                m_FloatOutput.InputReference = floatOutputRef;
                m_FloatOutput.FloatValue = v;
                Outputs.Add( m_FloatOutput );
            }
        }

        // Called when added to NodeTree
        public override void InsertVisual( NodeTreeVisualizer visualizer, VisualElement root, UnityEngine.Vector2 position )
        {
            base.InsertVisual(visualizer, root, position);

            // Update visual settings in NodeTreeVisualizer, if any exist
            if ( IsEditable )
            {
                // InvariantCulture keeps the text in one fixed format, so 1.5 shows as "1.5" even
                // under locales that write "1,5". SetValueWithoutNotify fills the field without
                // raising a change event.
                m_FloatOutput.TextField.SetValueWithoutNotify( m_FloatOutput.FloatValue.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
            }
        }
    }
}
