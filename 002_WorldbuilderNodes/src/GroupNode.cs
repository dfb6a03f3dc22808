using System;

namespace WorldBuilder.Nodes
{
    /// <summary>
    /// A node that gathers nodes into a group; the nodes of a group have its id as their GroupGuid.
    /// </summary>
    public abstract class GroupNode : NodeBase
    {
        protected GroupNode(NodeTree nodeTree, Guid nodeInstanceGuid) : base(nodeTree, nodeInstanceGuid)
        {
        }

        /// <summary>
        /// Makes the group, when it can be made.
        /// </summary>
        public abstract bool TryCreateGroup();
    }
}
