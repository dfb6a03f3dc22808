using System;
using WorldBuilder.Nodes.IO;

namespace WorldBuilder.Nodes
{
    /// <summary>
    /// A node that carries a value or the flow across a group's border. It gets its port when it
    /// is connected to a pending port.
    /// </summary>
    public abstract class ImportExportNode : NodeBase
    {
        protected ImportExportNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
        }

        /// <summary>
        /// Makes the node feed the pending input; returns the output to connect to it.
        /// </summary>
        public abstract OutputBase InitAsSetter(InputBase pendingInput, Guid newGuid);

        /// <summary>
        /// Makes the node read the pending output; returns the input to connect to it.
        /// </summary>
        public abstract InputBase InitAsGetter(OutputBase pendingOutput, Guid newGuid);
    }
}
