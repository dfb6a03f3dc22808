/*
 * Sets an object signal from a flow. When the flow input runs, the node reads the object Guid from
 * its Value input, resolves it through ObjectManager, passes the result to the cached
 * ObjectSignal's ChangeValue, and then continues the flow. The Value output passes the same input
 * through, evaluated whenever a downstream node reads it. The signal is found once, in MakeIO, by
 * the stored variable Guid, which is also saved as the node's extra data.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Core.Components;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Signals;

public class ObjectSignalNode : NodeBase
{
	#region IDs
	public const string NODE_GUID = "638c6d36-4061-441d-a401-c8ef7bd13329";
	public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
	public const string NODE_CLASS_NAME = "Object Signal";
	public override string NodeClassName => NODE_CLASS_NAME;
	#endregion

	#region members
	private OutputBase m_FlowOutput;
	private GameObjectOutput m_ObjectOutput;
	private InputBase m_ObjectInput;

	private Guid m_VarGuid;

	/// <summary>
	/// Resolved once in MakeIO and reused by InsertVisual and RunAction; if the lookup fails it
	/// stays null, so RunAction skips ChangeValue and InsertVisual keeps the default title.
	/// </summary>
	private ObjectSignal m_ObjectSignal;
	#endregion

	// Create
	public ObjectSignalNode(NodeTree nodeTree, Guid varGuid) : base(nodeTree, Guid.NewGuid())
	{
		m_VarGuid = varGuid;
		MakeIO(NodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
	}

	// Load
	public ObjectSignalNode(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
	{
		string varGuidString = nodeFileEntry.ExtraDataStringId != NodeTree.INVALID_GUID ? nodeFile.StringList[nodeFileEntry.ExtraDataStringId] : "00000000-0000-0000-0000-000000000000";
		m_VarGuid = Guid.Parse(varGuidString);
		// Sockets are restored by position: inputs 0 and 1 are flow and Value, outputs 0 and 1 are
		// flow and Value, matching the Add order in MakeIO.
		MakeIO(nodeFileEntry.Identity, nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid, nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid, nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid, nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
	}

	private void MakeIO(Guid nodeInstanceGuid,
		Guid flowInputId, Guid flowInputRef, Guid objectInputId, Guid objectInputRef, Guid flowOutputId, Guid flowOutputRef, Guid objectOutputId, Guid objectOutputRef)
	{
		// inputs
		InputBase flowInput = new InputBase(NodeTree, nodeInstanceGuid, flowInputId,
			"", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			OutputReference = flowInputRef,
			RunAction = RunAction,
		};
		Inputs.Add(flowInput);

		m_ObjectInput = new InputBase(NodeTree, nodeInstanceGuid, objectInputId, "Value", NodeFactory.VarType.GameObject, SYMBOL_CIRCLE_FILLED)
		{
			OutputReference = objectInputRef
		};
		Inputs.Add(m_ObjectInput);

		// outputs
		m_FlowOutput = new OutputBase(NodeTree, nodeInstanceGuid, flowOutputId,
			"", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			InputReference = flowOutputRef
		};
		Outputs.Add(m_FlowOutput);

		// The lambda reads the input at call time, so the output follows whatever is connected to
		// Value rather than a value captured here.
		m_ObjectOutput = new GameObjectOutput(NodeTree, nodeInstanceGuid, objectOutputId , () => m_ObjectInput.GetGameObjectId())
		{
			InputReference = objectOutputRef,
			DisplayName = "Value"
		};
		Outputs.Add(m_ObjectOutput);

		m_ObjectSignal = SignalsManager.Instance.GetValueByGuid(m_VarGuid) as ObjectSignal;
		if (m_ObjectSignal == null)
		{
			Debug.LogError($"SignalsManager.Instance.GetValueByGuid( {m_VarGuid} ) is null.");
		}
	}

	// Insert visual
	public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, Vector2 position)
	{
		base.InsertVisual(visualizer, root, position);

		if (m_ObjectSignal != null)
		{
			Title = m_ObjectSignal.Name;
		}
	}

	// extra data getter
	public override string GetExtraData(NodeFile nodeFile)
	{
		return m_VarGuid.ToString();
	}

	// action: RUN
	private void RunAction()
	{
		// ChangeValue is skipped when the signal was not found, but Run still continues the flow
		// either way.
		ObjectIdentifierData data = ObjectManager.Instance.GetObjectIdentifierData(m_ObjectInput.GetGameObjectId());
		m_ObjectSignal?.ChangeValue(data);
		Run();
	}
}
