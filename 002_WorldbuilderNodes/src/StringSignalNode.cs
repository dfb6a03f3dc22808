/*
 * Builds a node that, when flow arrives, writes its String input into a text signal held by
 * SignalsManager and then calls Run. MakeIO adds a flow input bound to RunAction, a string value
 * input, a flow output, and a string output read through GetValue. It then caches the signal
 * looked up by m_VarGuid. The signal guid is saved as extra data and parsed back when the node is
 * loaded.
 */
using System;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Signals;

namespace WorldBuilder.Nodes
{
	public class StringSignalNode : NodeBase
	{
		public const string NODE_GUID = "81ed2705-b96d-49f1-bf9e-f134ead387c5";
		public const string NODE_CLASS_NAME = "String Signal";

		public override Guid NodeClassGuid
		{
			get { return Guid.Parse( NODE_GUID ); }
		}

		public override string NodeClassName
		{
			get { return NODE_CLASS_NAME; }
		}

		OutputBase m_FlowOutput;
		StringOutput m_StringOutput;
		InputBase m_StringInput;

		Guid m_VarGuid;
		StringSignal m_StringSignal;

		public StringSignalNode( NodeTree nodeTree, Guid varGuid ) : base( nodeTree, Guid.NewGuid() )
		{
			// This must be set before MakeIO, which uses it for the signal lookup.
			m_VarGuid = varGuid;

			MakeIO( NodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
		}

		public StringSignalNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base( nodeTree, nodeFileEntry.Identity )
		{
			// Without an extra-data id, a fixed fallback string is parsed. A string that isn't a
			// guid makes Guid.Parse throw.
			string extraData = nodeFileEntry.ExtraDataStringId != NodeTree.INVALID_GUID ? nodeFile.StringList[ nodeFileEntry.ExtraDataStringId ] : "00000000-0000-0000-0000-000000000000";

			m_VarGuid = Guid.Parse( extraData );

			// Input and output indexes follow the order in which MakeIO adds ports: flow first,
			// then the string value.
			MakeIO( nodeFileEntry.Identity, nodeFileEntry.Inputs[ 0 ].Identity, nodeFileEntry.Inputs[ 0 ].ConnectionGuid, nodeFileEntry.Inputs[ 1 ].Identity, nodeFileEntry.Inputs[ 1 ].ConnectionGuid, nodeFileEntry.Outputs[ 0 ].Identity, nodeFileEntry.Outputs[ 0 ].ConnectionGuid, nodeFileEntry.Outputs[ 1 ].Identity, nodeFileEntry.Outputs[ 1 ].ConnectionGuid );
		}

		private void MakeIO( Guid nodeInstanceGuid, Guid flowInputId, Guid flowInputRef, Guid stringInputId, Guid stringInputRef, Guid flowOutputId, Guid flowOutputRef, Guid stringOutputId, Guid stringOutputRef )
		{
			InputBase flowInput = new InputBase( NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW );
			flowInput.OutputReference = flowInputRef;
			flowInput.RunAction = RunAction;
			Inputs.Add( flowInput );

			m_StringInput = new InputBase( NodeTree, nodeInstanceGuid, stringInputId, "Value", NodeFactory.VarType.String, SYMBOL_CIRCLE_FILLED );
			m_StringInput.OutputReference = stringInputRef;
			Inputs.Add( m_StringInput );

			m_FlowOutput = new OutputBase( NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW );
			m_FlowOutput.InputReference = flowOutputRef;
			Outputs.Add( m_FlowOutput );

			m_StringOutput = new StringOutput( NodeTree, nodeInstanceGuid, stringOutputId, GetValue, false );
			m_StringOutput.InputReference = stringOutputRef;
			m_StringOutput.DisplayName = "Value";
			Outputs.Add( m_StringOutput );

			// A failed lookup leaves the field null. RunAction then skips the write, and GetValue
			// returns empty text.
			m_StringSignal = SignalsManager.Instance.GetValueByGuid( m_VarGuid ) as StringSignal;
			if ( m_StringSignal == null )
			{
				UnityEngine.Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
			}
		}
		public override void InsertVisual( NodeTreeVisualizer visualizer, UnityEngine.UIElements.VisualElement root, UnityEngine.Vector2 position )
		{
			base.InsertVisual( visualizer, root, position );

			if ( m_StringSignal != null )
			{
				Title = m_StringSignal.Name;
			}
		}

		public override string GetExtraData( NodeFile nodeFile )
		{
			return m_VarGuid.ToString();
		}

		private void RunAction()
		{
			// If the input holds "north", the signal is asked to change to "north" before Run is
			// called.
			m_StringSignal?.ChangeValue( m_StringInput.GetString() );

			Run();
		}

		private string GetValue()
		{
			// The lookup is checked on every read, so a signal the manager no longer finds gives
			// empty text and an error rather than the cached value.
			if ( SignalsManager.Instance.GetValueByGuid( m_VarGuid ) == null )
			{
				UnityEngine.Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
				return "";
			}

			if ( m_StringSignal == null )
			{
				UnityEngine.Debug.LogError( $"m_StringValue is null." );
				return "";
			}

			return m_StringSignal.Value;
		}
	}
}
