/*
 * Starts a flow when an object signal changes. The node looks up the signal named by a stored
 * variable Guid and subscribes to its OnValueChanged event while wiring its outputs. On each
 * change it records the old and new objects, then fires its flow output through Run. The Old Value
 * and New Value outputs are read lazily through delegates, so downstream nodes see whatever the
 * last change stored. The variable Guid is the node's extra data: GetExtraData writes it and the
 * load constructor parses it back.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Signals;

public class ObjectSignalEventNode : NodeBase
{
	#region IDs
	public const string NODE_GUID = "ba1602b1-1741-4f05-8852-cc6a7281f220";
	public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
	public const string NODE_CLASS_NAME = "Object Signal Event";
	public override string NodeClassName => NODE_CLASS_NAME;
	#endregion

	#region members
	private OutputBase m_FlowOutput;
	private GameObjectOutput m_OldValueOutput;
	private GameObjectOutput m_NewValueOutput;

	/// <summary>
	/// Guid of the signal this node listens to; it is both the lookup key into SignalsManager and
	/// the saved extra data.
	/// </summary>
	private Guid m_VarGuid;

	/// <summary>
	/// Null until the first change arrives, in which case GetOldValue and GetNewValue report
	/// Guid.Empty.
	/// </summary>
	private ObjectIdentifierData m_OldValue;
	private ObjectIdentifierData m_NewValue;
	#endregion

	// Create
	public ObjectSignalEventNode(NodeTree nodeTree, Guid varGuid) : base(nodeTree, Guid.NewGuid())
	{
		m_VarGuid = varGuid;
		MakeIO(NodeInstanceGuid, varGuid,
			Guid.NewGuid(), NodeTree.INVALID_GUID,
			Guid.NewGuid(), NodeTree.INVALID_GUID,
			Guid.NewGuid(), NodeTree.INVALID_GUID);
	}

	// Load
	public ObjectSignalEventNode(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
	{
		// When the entry has no extra-data string, a zero Guid is parsed instead of indexing
		// StringList.
		string varGuidString = nodeFileEntry.ExtraDataStringId != NodeTree.INVALID_GUID ? nodeFile.StringList[nodeFileEntry.ExtraDataStringId] : "00000000-0000-0000-0000-000000000000";
		m_VarGuid = Guid.Parse(varGuidString);
		// Saved outputs are matched by position, so indices 0, 1 and 2 must stay flow, old value
		// and new value, the order in which MakeIO adds them.
		MakeIO(nodeFileEntry.Identity, m_VarGuid, nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid, nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid, nodeFileEntry.Outputs[2].Identity, nodeFileEntry.Outputs[2].ConnectionGuid);
	}

	private void MakeIO(Guid nodeInstanceGuid,
		Guid varGuid, Guid flowOutputId, Guid flowOutputRef, Guid oldValueOutputId, Guid oldValueOutputRef, Guid newValueOutputId, Guid newValueOutputRef)
	{
		// outputs
		m_FlowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId,
			"On Value Changed", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			InputReference = flowOutputRef,
		};
		Outputs.Add(m_FlowOutput);

		m_OldValueOutput = new GameObjectOutput(NodeTree, nodeInstanceGuid, oldValueOutputId, GetOldValue)
		{
			InputReference = oldValueOutputRef,
			DisplayName = "Old Value",

		};
		Outputs.Add(m_OldValueOutput);

		m_NewValueOutput = new GameObjectOutput(NodeTree, nodeInstanceGuid, newValueOutputId, GetNewValue)
		{
			InputReference = newValueOutputRef,
			DisplayName = "New Value",
		};
		Outputs.Add(m_NewValueOutput);

		// Subscription happens only here, during construction. If the signal cannot be found, the
		// error is logged and nothing in this node subscribes later, so OnValueChanged is never
		// hooked up.
		ObjectSignal objectSignal = SignalsManager.Instance.GetValueByGuid(varGuid) as ObjectSignal;
		if (objectSignal != null)
		{
			objectSignal.OnValueChanged += OnValueChanged;
		}
		else
		{
			Debug.LogError($"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null.");
		}
	}

	// Insert visual
	public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, Vector2 position)
	{
		base.InsertVisual(visualizer, root, position);

		ObjectSignal objectSignal = SignalsManager.Instance.GetValueByGuid(m_VarGuid) as ObjectSignal;
		if (objectSignal != null)
		{
			Title = objectSignal.Name;
		}
	}

	// action: RUN
	public void RunAction()
	{
		Run();
	}

	private Guid GetOldValue()
	{
		return m_OldValue == null ? Guid.Empty : m_OldValue.Guid;
	}

	private Guid GetNewValue()
	{
		return m_NewValue == null ? Guid.Empty : m_NewValue.Guid;
	}

	// callback: on value changed
	private void OnValueChanged(ObjectIdentifierData oldValue, ObjectIdentifierData newValue)
	{
		m_OldValue = oldValue;
		m_NewValue = newValue;

		RunAction();
	}

	// extra data getter
	public override string GetExtraData(NodeFile nodeFile)
	{
		return m_VarGuid.ToString();
	}
}
