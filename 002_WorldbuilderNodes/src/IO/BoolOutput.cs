namespace WorldBuilder.Nodes.IO
{
    using System;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a bool variable in it; an editable one shows a toggle in
    /// the node.
    /// </summary>
    public class BoolOutput : OutputBase
    {
        /// <summary>
        /// m_BoolValue
        /// </summary>
        bool m_BoolValue;

        /// <summary>
        /// GetBoolValue
        /// </summary>
        Func<bool> GetBoolValue;

        /// <summary>
        /// Can the value be edited in the UI
        /// </summary>
        bool m_CanEdit;

        Toggle m_Toggle;

        /// <summary>
        /// BoolValue
        /// </summary>
        public bool BoolValue
        {
            get { return GetBoolValue.Invoke(); }

            set
            {
                m_BoolValue = value;

                if (m_Toggle != null)
                    m_Toggle.value = m_BoolValue;
            }
        }

        /// <summary>
        /// InternalGetBoolValue
        /// </summary>
        bool InternalGetBoolValue()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                if (inputBase.HasValidConnection())
                    return inputBase.GetBool();
            }

            return m_BoolValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        /// <param name="canEdit">Can the value be edited in the UI</param>
        public BoolOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<bool> getValue = null, bool canEdit = false)
            : base(nodeTree, ownerGuid, outputGuid, "", NodeFactory.VarType.Bool, NodeBase.SYMBOL_CIRCLE_FILLED)
        {
            GetBoolValue = getValue != null ? getValue : InternalGetBoolValue;
            m_CanEdit = canEdit;
        }

        /// <summary>
        /// Shows the value in the toggle without raising a change event.
        /// </summary>
        public void SetValueWithoutNotify(bool value)
        {
            m_Toggle?.SetValueWithoutNotify(value);
        }

        /// <summary>
        /// Adds the toggle to the port's row when the value can be edited.
        /// </summary>
        public override void AddOutputConnector(NodeTreeVisualizer visualizer, string symbolClass)
        {
            base.AddOutputConnector(visualizer, symbolClass);
            if (!m_CanEdit)
                return;

            m_Toggle = new Toggle();
            m_Toggle.AddToClassList("output_toggle");
            m_Toggle.RegisterValueChangedCallback(e => m_BoolValue = e.newValue);
            OutputConnectorBox.Insert(0, m_Toggle);
        }
    }
} // WorldBuilder.Nodes.IO
