namespace WorldBuilder.Nodes.IO
{
    using System;

    /// <summary>
    /// Create a connectable output with a scene object in it, given by the object's id.
    /// </summary>
    public class GameObjectOutput : OutputBase
    {
        /// <summary>
        /// m_GameObjectValue
        /// </summary>
        Guid m_GameObjectValue = NodeTree.INVALID_GUID;

        /// <summary>
        /// GetGameObjectValue
        /// </summary>
        Func<Guid> GetGameObjectValue;

        /// <summary>
        /// GameObjectValue: the object's id, or NodeTree.INVALID_GUID.
        /// </summary>
        public Guid GameObjectValue
        {
            get { return GetGameObjectValue.Invoke(); }
            set { m_GameObjectValue = value; }
        }

        /// <summary>
        /// InternalGetGameObjectValue
        /// </summary>
        Guid InternalGetGameObjectValue()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                if (inputBase.HasValidConnection())
                    return inputBase.GetGameObjectId();
            }

            return m_GameObjectValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        public GameObjectOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<Guid> getValue = null)
            : base(nodeTree, ownerGuid, outputGuid, "", NodeFactory.VarType.GameObject, NodeBase.SYMBOL_CIRCLE_FILLED)
        {
            GetGameObjectValue = getValue != null ? getValue : InternalGetGameObjectValue;
        }
    }
} // WorldBuilder.Nodes.IO
