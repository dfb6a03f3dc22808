namespace WorldBuilder.Nodes.IO
{
    using System;

    /// <summary>
    /// The output an import/export node gives for a pending input; its value is not saved.
    /// </summary>
    public class ExportOutput : OutputBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="type">The type of the input it feeds</param>
        public ExportOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, NodeFactory.VarType type)
            : base(nodeTree, ownerGuid, outputGuid, "", type, type == NodeFactory.VarType.Flow ? NodeBase.SYMBOL_FLOW : NodeBase.SYMBOL_CIRCLE_FILLED)
        {
        }
    }
} // WorldBuilder.Nodes.IO
