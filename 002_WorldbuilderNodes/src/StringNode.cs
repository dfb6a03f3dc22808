/*
 * Builds a graph node that holds one text value, with a String input, a String output or both
 * depending on its variable mode. New nodes get fresh port guids and no links. Loaded nodes take
 * their port guids, links and stored text from the file entry. Both paths go through MakeIO. When
 * the node is drawn, an editable node's text field is made multiline, and the title is made
 * editable.
 */
using System;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
	public class StringNode : NodeBase
	{
		public const string NODE_GUID = "d54e2397-533d-4772-9cd1-ae8339f270f1";
		public const string NODE_CLASS_NAME = "Text";

		public override Guid NodeClassGuid
		{
			get { return Guid.Parse( NODE_GUID ); }
		}

		public override string NodeClassName
		{
			get { return NODE_CLASS_NAME; }
		}

		StringOutput m_StringOutput;
		InputBase m_StringInput;

		public StringNode( NodeTree nodeTree, Guid nodeInstanceGuid, string s = "", VarMode varMode = VarMode.editable ) : base( nodeTree, nodeInstanceGuid )
		{
			VariableMode = varMode;

			// Fresh guids name both ports and INVALID_GUID leaves them unlinked; MakeIO uses only
			// the pair the mode needs.
			MakeIO( nodeInstanceGuid, s, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
		}

		public StringNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base( nodeTree, nodeFileEntry.Identity )
		{
			// As in the int node, the mode here is taken from the file entry. IsGetter and
			// IsSetter below depend on it.
			VariableMode = nodeFileEntry.VarMode;

			// The stored text is read from the file's string table under the output port's
			// identity. A node without an output gets empty text.
			MakeIO( nodeFileEntry.Identity, IsGetter ? nodeFile.StringList[ nodeFileEntry.Outputs[ 0 ].Identity ] : "",
				IsSetter ? nodeFileEntry.Inputs[ 0 ].Identity : NodeTree.INVALID_GUID,
				IsSetter ? nodeFileEntry.Inputs[ 0 ].ConnectionGuid : NodeTree.INVALID_GUID,
				IsGetter ? nodeFileEntry.Outputs[ 0 ].Identity : NodeTree.INVALID_GUID,
				IsGetter ? nodeFileEntry.Outputs[ 0 ].ConnectionGuid : NodeTree.INVALID_GUID );
		}

		private void MakeIO( Guid nodeInstanceGuid, string stringValue, Guid inputId, Guid inputRef, Guid outputId, Guid outputRef )
		{
			if ( IsSetter )
			{
				m_StringInput = new InputBase( NodeTree, nodeInstanceGuid, inputId, "", NodeFactory.VarType.String, SYMBOL_CIRCLE_FILLED );
				m_StringInput.OutputReference = inputRef;
				Inputs.Add( m_StringInput );
			}

			if ( IsGetter )
			{
				// No value callback is given, so the text lives in StringValue. The last argument
				// passes IsEditable on to the output.
				m_StringOutput = new StringOutput( NodeTree, nodeInstanceGuid, outputId, null, IsEditable );
				m_StringOutput.StringValue = stringValue;
				m_StringOutput.InputReference = outputRef;
				Outputs.Add( m_StringOutput );
			}
		}
		public override void InsertVisual( NodeTreeVisualizer visualizer, UnityEngine.UIElements.VisualElement root, UnityEngine.Vector2 position )
		{
			base.InsertVisual( visualizer, root, position );

			// The text field comes from the output, which has one only when the node is editable.
			if ( IsEditable )
				m_StringOutput.TextField.multiline = true;

			CanEditTitle = true;
		}
	}
}
