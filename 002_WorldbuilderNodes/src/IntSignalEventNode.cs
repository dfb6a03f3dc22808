/*
 * Builds a node that starts a flow whenever an integer signal, found through SignalsManager by
 * guid, changes value. On construction it adds one flow output and two int outputs, then
 * subscribes its handler to the signal. Each change stores the old and new numbers in fields and
 * calls Run, and the int outputs read that pair back through their callbacks. The signal guid is
 * saved as the node's extra data and parsed back on load.
 */
using System;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Signals;

namespace WorldBuilder.Nodes
{
	public class IntSignalEventNode : NodeBase
	{
		public const string NODE_GUID = "107d35e7-2884-476c-9ecf-583e5e4645e2";
		public const string NODE_CLASS_NAME = "Int Signal Event";

		public override Guid NodeClassGuid
		{
			get { return Guid.Parse( NODE_GUID ); }
		}

		public override string NodeClassName
		{
			get { return NODE_CLASS_NAME; }
		}

		OutputBase m_FlowOutput;
		IntOutput m_OldValueOutput;
		IntOutput m_NewValueOutput;

		Guid m_VarGuid;
		/// <summary>
		/// Both fields read 0 until the signal first changes.
		/// </summary>
		int m_OldValue = 0;
		int m_NewValue = 0;

		/// <summary>
		/// A new node always gets a fresh instance guid, so only the signal guid comes from the
		/// caller.
		/// </summary>
		public IntSignalEventNode( NodeTree nodeTree, Guid varGuid ) : base( nodeTree, Guid.NewGuid() )
		{
			m_VarGuid = varGuid;

			MakeIO( NodeInstanceGuid, varGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID );
		}

		public IntSignalEventNode( NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry ) : base( nodeTree, nodeFileEntry.Identity )
		{
			// Without an extra-data string id, a fixed fallback string is parsed instead. A stored
			// string that isn't a guid makes Guid.Parse throw.
			string extraData = nodeFileEntry.ExtraDataStringId != NodeTree.INVALID_GUID ? nodeFile.StringList[ nodeFileEntry.ExtraDataStringId ] : "00000000-0000-0000-0000-000000000000";

			m_VarGuid = Guid.Parse( extraData );

			// Output indexes 0, 1 and 2 must match the order in which MakeIO adds the flow, old
			// value and new value outputs.
			MakeIO( nodeFileEntry.Identity, m_VarGuid,
				nodeFileEntry.Outputs[ 0 ].Identity, nodeFileEntry.Outputs[ 0 ].ConnectionGuid,
				nodeFileEntry.Outputs[ 1 ].Identity, nodeFileEntry.Outputs[ 1 ].ConnectionGuid,
				nodeFileEntry.Outputs[ 2 ].Identity, nodeFileEntry.Outputs[ 2 ].ConnectionGuid );
		}

		private void MakeIO( Guid nodeInstanceGuid, Guid varGuid,
			Guid flowOutputId, Guid flowOutputRef,
			Guid oldValueOutputId, Guid oldValueOutputRef,
			Guid newValueOutputId, Guid newValueOutputRef )
		{
			m_FlowOutput = new OutputBase( NodeTree, nodeInstanceGuid, flowOutputId, "On Value Changed", NodeFactory.VarType.Flow, SYMBOL_FLOW );
			m_FlowOutput.InputReference = flowOutputRef;
			Outputs.Add( m_FlowOutput );

			m_OldValueOutput = new IntOutput( NodeTree, nodeInstanceGuid, oldValueOutputId, GetOldValue, false );
			m_OldValueOutput.InputReference = oldValueOutputRef;
			m_OldValueOutput.DisplayName = "Old Value";
			Outputs.Add( m_OldValueOutput );

			m_NewValueOutput = new IntOutput( NodeTree, nodeInstanceGuid, newValueOutputId, GetNewValue, false );
			m_NewValueOutput.InputReference = newValueOutputRef;
			m_NewValueOutput.DisplayName = "New Value";
			Outputs.Add( m_NewValueOutput );

			// The node subscribes while it is being built and never unsubscribes; a deleted node's
			// Run passes no flow. If the signal is not found, the node still exists but never fires.
			IntSignal s = SignalsManager.Instance.GetValueByGuid( varGuid ) as IntSignal;
			if ( s != null )
			{
				s.OnValueChanged += OnValueChanged;
			}
			else
			{
				UnityEngine.Debug.LogError( $"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null." );
			}
		}
		public override void InsertVisual( NodeTreeVisualizer visualizer, UnityEngine.UIElements.VisualElement root, UnityEngine.Vector2 position )
		{
			base.InsertVisual( visualizer, root, position );

			// The signal is looked up again here. If it is not found, the title stays as the base
			// call left it.
			IntSignal s = SignalsManager.Instance.GetValueByGuid( m_VarGuid ) as IntSignal;
			if ( s != null )
			{
				Title = s.Name;
			}
		}

		public void RunAction()
		{
			Run();
		}

		private int GetOldValue()
		{
			return m_OldValue;
		}
		private int GetNewValue()
		{
			return m_NewValue;
		}
		private void OnValueChanged( int oldValue, int newValue )
		{
			// The pair is stored before RunAction, so nodes that read Old Value or New Value once
			// Run starts see this change. For example, a move from 3 to 7 reads 3 and 7.
			m_OldValue = oldValue;
			m_NewValue = newValue;

			RunAction();
		}
		public override string GetExtraData( NodeFile nodeFile )
		{
			return m_VarGuid.ToString();
		}
	}
}
