/*
 * Drives a video on a scene object from node flows. The Play, Stop and Set Time inputs act on the
 * VideoScreenData and VideoPlayer components of the object connected to the Object input, looked
 * up afresh on every call. The chosen video asset is held as a Guid string, picked in an asset
 * dropdown, saved as extra data and reported through GetAssetReferences. Play loads the asset
 * first when needed and subscribes a one-shot callback that starts playback once loading ends.
 * During that wait, an internal flag makes the Is Playing output report true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Components;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;
using Object = UnityEngine.Object;

public class VideoPlayerNode : NodeBase
{
	public const string NODE_GUID = "6dc4525b-0661-461c-9246-dc4a99ee8274";
	public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
	public const string NODE_CLASS_NAME = "Video Player";
	public override string NodeClassName => NODE_CLASS_NAME;

	private InputBase m_PlayFlowIn;
	private InputBase m_StopFlowIn;

	private InputBase m_SetTimeFlowIn;
	private InputBase m_TimeFloatIn;

	private InputBase m_GameObjectIn;
	private BoolOutput m_IsPlayingOutput;

	/// <summary>
	/// Asset Guid as text, parsed with Guid.Parse at each use, so it must always hold a Guid
	/// string.
	/// </summary>
	private string m_AssetGuidString;
	/// <summary>
	/// Set by the first Play that gets past the checks and never cleared here, so later Play calls
	/// only continue the flow.
	/// </summary>
	private bool m_WasPlayed;
	/// <summary>
	/// True from a deferred Play until the player first reports playing; IsPlaying uses it to cover
	/// the load time.
	/// </summary>
	private bool m_DelayedPlay;

	public VideoPlayerNode(NodeTree nodeTree, Guid nodeInstanceGuid, Guid gameObjectId) : base(nodeTree, nodeInstanceGuid)
	{
		VariableMode = VarMode.getter;

		MakeIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
			Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID,
			Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.Empty.ToString());
	}

	public VideoPlayerNode(NodeTree nodeTree, NodeFile nodeFile, NodeFileEntry nodeFileEntry) : base(nodeTree,
		nodeFileEntry.Identity)
	{
		// Without stored extra data, the text of INVALID_GUID is used as the asset Guid.
		string assetGuid = nodeFileEntry.ExtraDataStringId != NodeTree.INVALID_GUID
			? nodeFile.StringList[nodeFileEntry.ExtraDataStringId]
			: NodeTree.INVALID_GUID.ToString();
		VariableMode = VarMode.getter;
		// Saved sockets are matched by index: inputs Play, Stop, Set Time, Time, Object and
		// outputs Start, Is Playing, the order in which MakeIO adds them.
		MakeIO(nodeFileEntry.Identity, nodeFileEntry.Inputs[0].Identity, nodeFileEntry.Inputs[0].ConnectionGuid,
			nodeFileEntry.Inputs[1].Identity, nodeFileEntry.Inputs[1].ConnectionGuid,
			nodeFileEntry.Inputs[2].Identity, nodeFileEntry.Inputs[2].ConnectionGuid,
			nodeFileEntry.Inputs[3].Identity, nodeFileEntry.Inputs[3].ConnectionGuid,
			nodeFileEntry.Inputs[4].Identity, nodeFileEntry.Inputs[4].ConnectionGuid,
			nodeFileEntry.Outputs[0].Identity,
			nodeFileEntry.Outputs[0].ConnectionGuid,
			nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid,
			assetGuid);
	}

	private void MakeIO(Guid ownerId,
		Guid flowPlayInputId, Guid flowPlayInputRef,
		Guid flowStopInputId, Guid flowStopInputRef,
		Guid flowTimeInputId, Guid flowTimeInputRef, Guid timeInputId,
		Guid timeInputRef, Guid goInputId, Guid goInputRef,
		Guid flowOutId, Guid flowOutRef, Guid isPlayingOutId,
		Guid isPlayingOutRef, string assetGuidString)
	{
		m_PlayFlowIn = new InputBase(NodeTree, ownerId, flowPlayInputId, "Play", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			OutputReference = flowPlayInputRef,
			RunAction = Play
		};
		Inputs.Add(m_PlayFlowIn);

		m_StopFlowIn = new InputBase(NodeTree, ownerId, flowStopInputId, "Stop", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			OutputReference = flowStopInputRef,
			RunAction = Stop
		};
		Inputs.Add(m_StopFlowIn);

		m_SetTimeFlowIn = new InputBase(NodeTree, ownerId, flowTimeInputId, "Set Time", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			OutputReference = flowTimeInputRef,
			RunAction = ChangeTime
		};
		Inputs.Add(m_SetTimeFlowIn);

		m_TimeFloatIn = new InputBase(NodeTree, ownerId, timeInputId, "Time", NodeFactory.VarType.Float, SYMBOL_CIRCLE_FILLED)
		{
			OutputReference = timeInputRef
		};
		Inputs.Add(m_TimeFloatIn);

		m_GameObjectIn = new InputBase(NodeTree, ownerId, goInputId, "Object", NodeFactory.VarType.GameObject,
			SYMBOL_CIRCLE_FILLED)
		{
			OutputReference = goInputRef
		};
		Inputs.Add(m_GameObjectIn);

		OutputBase flowOutput = new OutputBase(NodeTree, ownerId, flowOutId, "Start", NodeFactory.VarType.Flow, SYMBOL_FLOW)
		{
			InputReference = flowOutRef,
		};
		Outputs.Add(flowOutput);

		m_IsPlayingOutput = new BoolOutput(NodeTree, ownerId, isPlayingOutId, IsPlaying, false){InputReference = isPlayingOutRef};
		Outputs.Add(m_IsPlayingOutput);

		// An empty asset Guid falls back to the asset already set on the connected object's
		// VideoScreenData; if no such component is found, the empty Guid is kept.
		if (Guid.Parse(assetGuidString) == Guid.Empty)
		{
			VideoScreenData videoData = GetVideoData();
			if(videoData != null)
			{
				m_AssetGuidString = videoData.AssetGuid;
			}
			else
			{
				m_AssetGuidString = assetGuidString;
			}
		}
		else
		{
			m_AssetGuidString = assetGuidString;
		}
	}

	public override string GetExtraData(NodeFile nodeFile)
	{
		return m_AssetGuidString;
	}

	private bool IsPlaying()
	{
		UnityEngine.Video.VideoPlayer player = GetVideoPlayer();
		// && binds tighter than ||, so this returns false when there is no player or when the
		// player has neither a clip nor a URL.
		if (player == null || player.clip == null && string.IsNullOrEmpty(player.url))
		{
			return false;
		}

		bool val = player.isPlaying;
		// Example: Play on an unloaded asset sets m_DelayedPlay, so this reports true while
		// isPlaying is still false. The first call that sees isPlaying true clears the flag, and
		// after that a stopped player reads false.
		if (!val && m_DelayedPlay)
		{
			return true;
		}
		else if (val)
		{
			m_DelayedPlay = false;
		}

		return val;
	}

	private void Play()
	{
		// Without a VideoScreenData on the object, or after a first play, the flow simply passes
		// through to Start.
		if (GetVideoData() == null || m_WasPlayed == true)
		{
			Run();
			return;
		}
		m_WasPlayed = true;
		Asset asset = NodeTree.ReferenceProvider.AssetDatabase.Search(Guid.Parse(m_AssetGuidString));
		// A Guid with no matching asset ends here without calling Run, so Start does not fire.
		if (asset == null)
		{
			Debug.Log("Video Asset is null");
			return;
		}
		if (asset.IsLoaded)
		{
			GetVideoData()?.SetAsset(asset.MetaData.Id);
			var vidPlayer = GetVideoPlayer();
			vidPlayer.isLooping = false;
			vidPlayer.Play();
		}
		else
		{
			// Run below fires as soon as Load is requested, so Start may fire before the video
			// actually plays.
			m_DelayedPlay = true;
			asset.OnAssetLoaded += OnAssetLoadedPlay;
			asset.Load();
		}
		Run();
	}

	private void Stop()
	{
		// Unlike Play, neither Stop nor ChangeTime calls Run, so Start does not fire after them.
		GetVideoData()?.Stop();
	}

	private void ChangeTime()
	{
		Debug.Log("ChangeTime");
		GetVideoData()?.ChangeTime(m_TimeFloatIn.GetFloat());
	}

	private VideoScreenData GetVideoData()
	{
		// Resolves the object Guid from the Object input on each call, so the node follows
		// reconnections; an unknown Guid gives null.
		var owner = ObjectManager.Instance.GetObjectIdentifierData(m_GameObjectIn.GetGameObjectId())?.gameObject;

		return owner == null ? null : owner.GetComponent<VideoScreenData>();
	}
	
	private UnityEngine.Video.VideoPlayer GetVideoPlayer()
	{
		var owner = ObjectManager.Instance.GetObjectIdentifierData(m_GameObjectIn.GetGameObjectId())?.gameObject;

		return owner == null ? null : owner.GetComponent<UnityEngine.Video.VideoPlayer>();
	}

	public override void InsertVisual(NodeTreeVisualizer visualizer, VisualElement root, Vector2 position)
	{
		base.InsertVisual(visualizer, root, position);

		CreateAssetSelectionDropdown(NodeTree.ReferenceProvider.ElementFactory, m_ContentBox);
	}

	private void CreateAssetSelectionDropdown(IUIElementFactory elementFactory, VisualElement window)
	{
		IUIAssetSelectionDropdownField dropdown = elementFactory.CreateAssetSelectionDropdownField(null,
			AssetTypes.Videos, "Video Asset", Guid.Parse(m_AssetGuidString),
			asset =>
			{
				// Selection callback: stores the new asset Guid, then applies it at once if the
				// asset is loaded, or through OnAssetLoaded once Load finishes.
				m_AssetGuidString = asset.MetaData.Id.ToString();
				Debug.Log("Set Asset: " + m_AssetGuidString);
				if (asset.IsLoaded)
				{
					GetVideoData()?.SetAsset(asset.MetaData.Id);
				}
				else
				{
					asset.OnAssetLoaded += OnAssetLoaded;
					asset.Load();
				}
			}, false);
		// With no stored or a zero asset id, the picker is set to index 0. It is cleared first, so
		// that the selection callback runs although index 0 is already shown.
		if (string.IsNullOrEmpty(m_AssetGuidString))
		{
			dropdown.DropdownField.SetValueWithoutNotify(null);
			dropdown.SetValue(0);
		}
		else
		{
			Guid current = Guid.Parse(m_AssetGuidString);
			if (current == Guid.Empty || current == default)
			{
				dropdown.DropdownField.SetValueWithoutNotify(null);
				dropdown.SetValue(0);
			}
		}
		m_NodeBox.Insert(1, dropdown.DropdownField);
	}

	/// <summary>
	/// Both load handlers unsubscribe themselves after running, so each subscription reacts to a
	/// single load.
	/// </summary>
	private void OnAssetLoaded(Asset asset)
	{
		var videoData = GetVideoData();
		videoData?.SetAsset(asset.MetaData.Id);
		asset.OnAssetLoaded -= OnAssetLoaded;
	}

	/// <summary>
	/// Deferred half of Play: sets the asset, turns off looping and starts playback through
	/// VideoScreenData. m_DelayedPlay is left for IsPlaying to clear.
	/// </summary>
	private void OnAssetLoadedPlay(Asset asset)
	{
		var videoData = GetVideoData();
		videoData?.SetAsset(asset.MetaData.Id);
		var vidPlayer = GetVideoPlayer();
		if (vidPlayer != null)
			vidPlayer.isLooping = false;
		if (videoData != null)
		{
			videoData.Play();
		}
		asset.OnAssetLoaded -= OnAssetLoadedPlay;
	}

	public override List<Guid> GetAssetReferences()
	{
		Guid assetGuid = Guid.Parse(m_AssetGuidString);
		// Returns null rather than an empty list when no asset is chosen, that is, for Guid.Empty
		// or INVALID_GUID.
		if (assetGuid == Guid.Empty || assetGuid == NodeTree.INVALID_GUID)
		{
			return null;
		}

		List<Guid> list = new List<Guid>();
		list.Add(assetGuid);
		return list;
	}
}
