/*
 * Builds a node that writes an integer into a signal kept by SignalsManager when flow reaches it,
 * and offers the signal's current value as an int output. MakeIO creates a flow input bound to
 * RunAction, an Int value input, a flow output, and an int output whose callback is GetValue. It
 * then looks the signal up once and caches it. The signal guid is saved as extra data and parsed
 * back on load.
 */
using System;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Signals;

namespace WorldBuilder.Nodes
{
	public class IntSignalNode : NodeBase
	{
		public const string NODE_GUID = "d10d6027-df06-4e6f-8190-4e6720ddf2b2";
		public const string NODE_CLASS_NAME = "Int Signal";

		public override Guid NodeClassGuid
		{
			get { return Guid.Parse( NODE_GUID ); }
		}

		public override string NodeClassName
		{
			get { return NODE_CLASS_NAME; }
		}

		OutputBase	m_FlowOutput;
		IntOutput	m_IntOutput;
		InputBase	m_IntInput;

		Guid				m_VarGuid;
		IntSignal			m_IntSignal;

		public IntSignalNode( NodeTree nodeTree, Guid varGuid ) : base( nodeTree, Guid.NewGuid() )
		{
			// m_VarGuid has to be set before MakeIO, which reads it to find the signal.
			m_VarGuid = varGuid;

			MakeIO( NodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID,
				Guid.NewGuid(), NodeTree.INVALID_GUID,
				Guid.NewGuid(), NodeTree.INVALID_GUID,
				Guid.NewGuid(), NodeTree.INVALID_GUID );
		}

		public IntSignalNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base( nodeTree, nodeFileEntry.Identity )
		{
			string extraData = nodeFileEntry.ExtraDataStringId != NodeTree.INVALID_GUID ? nodeFile.StringList[ nodeFileEntry.ExtraDataStringId ] : "00000000-0000-0000-0000-000000000000";

			m_VarGuid = Guid.Parse( extraData );

			// Inputs 0 and 1 are flow and value, and outputs 0 and 1 are flow and value, in the
			// order MakeIO adds them.
			MakeIO( nodeFileEntry.Identity, nodeFileEntry.Inputs[ 0 ].Identity, nodeFileEntry.Inputs[ 0 ].ConnectionGuid,
				nodeFileEntry.Inputs[ 1 ].Identity, nodeFileEntry.Inputs[ 1 ].ConnectionGuid,
				nodeFileEntry.Outputs[ 0 ].Identity, nodeFileEntry.Outputs[ 0 ].ConnectionGuid,
				nodeFileEntry.Outputs[ 1 ].Identity, nodeFileEntry.Outputs[ 1 ].ConnectionGuid );
		}

		private void MakeIO( Guid nodeInstanceGuid, Guid flowInputId, Guid flowInputRef,
			Guid intInputId, Guid intInputRef,
			Guid flowOutputId, Guid flowOutputRef,
			Guid intOutputId, Guid intOutputRef  )
		{
			InputBase flowInput = new InputBase( NodeTree, nodeInstanceGuid, flowInputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW );
			flowInput.OutputReference = flowInputRef;
			flowInput.RunAction = RunAction;
			Inputs.Add( flowInput );

			m_IntInput = new InputBase( NodeTree, nodeInstanceGuid, intInputId, "Value", NodeFactory.VarType.Int, SYMBOL_CIRCLE_FILLED );
			m_IntInput.OutputReference = intInputRef;
			Inputs.Add( m_IntInput );

			m_FlowOutput = new OutputBase( NodeTree, nodeInstanceGuid, flowOutputId, "", NodeFactory.VarType.Flow, SYMBOL_FLOW );
			m_FlowOutput.InputReference = flowOutputRef;
			Outputs.Add( m_FlowOutput );

			m_IntOutput = new IntOutput( NodeTree, nodeInstanceGuid, intOutputId, GetValue, false );
			m_IntOutput.InputReference = intOutputRef;
			m_IntOutput.DisplayName = "Value";
			Outputs.Add( m_IntOutput );

			// The cached reference is used by RunAction, GetValue and InsertVisual. A missing
			// signal is logged, but the node is still built.
			m_IntSignal = SignalsManager.Instance.GetValueByGuid( m_VarGuid ) as IntSignal;
			if ( m_IntSignal == null )
			{
				UnityEngine.Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
			}
		}
		public override void InsertVisual( NodeTreeVisualizer visualizer, UnityEngine.UIElements.VisualElement root, UnityEngine.Vector2 position )
		{
			base.InsertVisual( visualizer, root, position );

			if ( m_IntSignal != null )
			{
				Title = m_IntSignal.Name;
			}
		}

		public override string GetExtraData( NodeFile nodeFile )
		{
			return m_VarGuid.ToString();
		}

		private void RunAction()
		{
			// If there is no signal, the write is skipped but Run is still called. For example, an
			// input of 5 becomes the signal's new value before Run.
			m_IntSignal?.ChangeValue( m_IntInput.GetInt() );

			Run();
		}

		private int GetValue()
		{
			// The manager is asked again on each read, so a signal it no longer finds gives 0 even
			// though the cached reference remains.
			if ( SignalsManager.Instance.GetValueByGuid( m_VarGuid ) == null )
			{
				UnityEngine.Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
				return 0;
			}

			if ( m_IntSignal == null )
			{
				UnityEngine.Debug.LogError( $"m_IntValue is null." );
				return 0;
			}

			return m_IntSignal.Value;
		}
	}
}
