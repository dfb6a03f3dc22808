/*
 * Builds a graph node that holds one integer, with an Int input, an Int output or both depending
 * on its variable mode. Both constructors go through MakeIO: a new node gets fresh port guids and
 * no links, while a loaded node takes its port guids, links and stored number from its file entry.
 * When the node is drawn and is editable, the stored value is written into the output's text
 * field.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
	public class IntNode : NodeBase
	{
		public const string NODE_GUID = "e8e4f211-b920-40d0-b946-684ca29b84e9";
		public const string NODE_CLASS_NAME = "Number";

		public override Guid NodeClassGuid
		{
			get { return Guid.Parse( NODE_GUID ); }
		}

		public override string NodeClassName
		{
			get { return NODE_CLASS_NAME; }
		}

		IntOutput m_IntOutput;
		InputBase m_IntInput;

		public IntNode( NodeTree nodeTree, Guid nodeInstanceGuid, int v = 0, VarMode varMode = VarMode.editable ) : base( nodeTree, nodeInstanceGuid )
		{
			VariableMode = varMode;

			// Fresh guids name the two ports and INVALID_GUID leaves them unlinked; MakeIO uses
			// only the pair the mode calls for.
			MakeIO( nodeInstanceGuid, v, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
		}

		public IntNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base( nodeTree, nodeFileEntry.Identity )
		{
			// A loaded node takes the mode its file entry holds. IsGetter and IsSetter below depend
			// on this being set first.
			VariableMode = nodeFileEntry.VarMode;

			// The stored number is looked up in the file's int table under the output port's own
			// identity. A node without an output gets 0, and unused port pairs get INVALID_GUID.
			MakeIO( nodeFileEntry.Identity, IsGetter ? nodeFile.IntList[ nodeFileEntry.Outputs[ 0 ].Identity ] : 0,
				IsSetter ? nodeFileEntry.Inputs[ 0 ].Identity : NodeTree.INVALID_GUID,
				IsSetter ? nodeFileEntry.Inputs[ 0 ].ConnectionGuid : NodeTree.INVALID_GUID,
				IsGetter ? nodeFileEntry.Outputs[ 0 ].Identity : NodeTree.INVALID_GUID,
				IsGetter ? nodeFileEntry.Outputs[ 0 ].ConnectionGuid : NodeTree.INVALID_GUID );
		}

		private void MakeIO( Guid nodeInstanceGuid, int intValue,
			Guid intInputId, Guid intInputRef,
			Guid intOutputId, Guid intOutputRef )
		{
			if ( IsSetter )
			{
				m_IntInput = new InputBase( NodeTree, nodeInstanceGuid, intInputId, "Integer", NodeFactory.VarType.Int, SYMBOL_CIRCLE_FILLED );
				m_IntInput.OutputReference = intInputRef;
				Inputs.Add( m_IntInput );
			}

			if ( IsGetter )
			{
				// No value callback is passed here; the number lives in IntValue, which is set
				// next.
				m_IntOutput = new IntOutput( NodeTree, nodeInstanceGuid, intOutputId, null, true );
				m_IntOutput.IntValue = intValue;
				m_IntOutput.InputReference = intOutputRef;
				Outputs.Add( m_IntOutput );

				this.CanEditTitle = true;
			}
		}

		public override void InsertVisual( NodeTreeVisualizer visualizer, VisualElement root, Vector2 position )
		{
			base.InsertVisual( visualizer, root, position );

			if ( IsEditable )
				m_IntOutput.TextField.value = m_IntOutput.IntValue.ToString( CultureInfo.InvariantCulture );
		}
	}
}
