/*
 * Provides a flow output labelled Start and a float output that reports Time.deltaTime; the node
 * has no inputs. Both constructors go through AddIO, which always adds the flow output first and
 * the delta output second. The loading constructor reads saved Outputs[0] and Outputs[1] in that
 * same order.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Nodes.IO;
using WorldBuilder.UI;

namespace WorldBuilder.Nodes
{
    public class UpdateNode : NodeBase
    {
        public const string NODE_GUID = "c2215f54-749a-4216-836b-b2307e5a89ad";
        public const string NODE_CLASS_NAME = "Update";

        public override Guid NodeClassGuid => Guid.Parse(NODE_GUID);
        public override string NodeClassName => NODE_CLASS_NAME;

        public UpdateNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
            // New node: both outputs get fresh identities and start unconnected with INVALID_GUID.
            AddIO(nodeInstanceGuid, Guid.NewGuid(), NodeTree.INVALID_GUID, Guid.NewGuid(), NodeTree.INVALID_GUID);
        }
        
        public UpdateNode(NodeTree nodeTree, NodeFileEntry nodeFileEntry) : base(nodeTree, nodeFileEntry.Identity)
        {
            AddIO(nodeFileEntry.Identity, nodeFileEntry.Outputs[0].Identity, nodeFileEntry.Outputs[0].ConnectionGuid, nodeFileEntry.Outputs[1].Identity, nodeFileEntry.Outputs[1].ConnectionGuid);
        }

        void AddIO(Guid owner, 
            Guid flowOutId, Guid flowOutConnectId,
            Guid deltaOutId, Guid deltaOutConnectionId)
        {
            OutputBase flowOut = new OutputBase(
                NodeTree,
                owner,
                flowOutId,
                "Start",
                NodeFactory.VarType.Flow,
                SYMBOL_FLOW);

            flowOut.InputReference = flowOutConnectId;
            Outputs.Add(flowOut);
            
            OutputBase deltaOut = new FloatOutput(
                NodeTree,
                owner,
                deltaOutId,
                () => Time.deltaTime, false
            );

            deltaOut.InputReference = deltaOutConnectionId;
            // The display name is set after construction because the FloatOutput constructor used
            // here takes no name argument.
            deltaOut.DisplayName = "delta Seconds";
            Outputs.Add(deltaOut);
        }
    }
}
