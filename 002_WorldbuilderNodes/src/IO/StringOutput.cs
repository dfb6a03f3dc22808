namespace WorldBuilder.Nodes.IO
{
    using System;
    using UnityEngine;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a string variable in it; an editable one shows a text field
    /// in the node.
    /// </summary>
    public class StringOutput : OutputBase
    {
        /// <summary>
        /// m_StringValue
        /// </summary>
        string m_StringValue = "";

        /// <summary>
        /// GetStringValue
        /// </summary>
        Func<string> GetStringValue;

        /// <summary>
        /// Can the value be edited in the UI
        /// </summary>
        bool m_CanEdit;

        protected TextField m_TextField;
        protected VisualElement m_TextBackground;
        protected StyleColor m_TextDefaultColor;

        /// <summary>
        /// Pale red backdrop shown while the typed text is not a valid value.
        /// </summary>
        protected StyleColor TextWarningColor => new StyleColor(new Color(250 / 255.0f, 175 / 255.0f, 175 / 255.0f));

        /// <summary>
        /// The edit field, or null while the output is not shown or cannot be edited.
        /// </summary>
        public TextField TextField => m_TextField;

        /// <summary>
        /// StringValue
        /// </summary>
        public string StringValue
        {
            get { return GetStringValue.Invoke(); }
            set { m_StringValue = value; }
        }

        /// <summary>
        /// InternalGetStringValue
        /// </summary>
        string InternalGetStringValue()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);
                if (inputBase.HasValidConnection())
                    return inputBase.GetString();
            }

            return m_StringValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        /// <param name="canEdit">Can the value be edited in the UI</param>
        public StringOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<string> getValue = null, bool canEdit = false)
            : base(nodeTree, ownerGuid, outputGuid, "", NodeFactory.VarType.String, NodeBase.SYMBOL_CIRCLE_FILLED)
        {
            GetStringValue = getValue != null ? getValue : InternalGetStringValue;
            m_CanEdit = canEdit;
        }

        /// <summary>
        /// Adds the text field to the port's row when the value can be edited.
        /// </summary>
        public override void AddOutputConnector(NodeTreeVisualizer visualizer, string symbolClass)
        {
            base.AddOutputConnector(visualizer, symbolClass);
            if (!m_CanEdit)
                return;

            m_TextField = new TextField();
            m_TextField.AddToClassList("output_textfield");
            m_TextField.SetValueWithoutNotify(m_StringValue);
            m_TextBackground = m_TextField.Q<VisualElement>("unity-text-input");
            m_TextDefaultColor = m_TextBackground.style.backgroundColor;
            m_TextField.RegisterValueChangedCallback(OnValueChanged);
            m_TextField.RegisterCallback<FocusOutEvent>(OnFocusOut);
            OutputConnectorBox.Insert(0, m_TextField);
        }

        /// <summary>
        /// OnValueChanged
        /// </summary>
        /// <param name="e">ChangeEvent</param>
        protected virtual void OnValueChanged(ChangeEvent<string> e)
        {
            StringValue = e.newValue;
        }

        /// <summary>
        /// The field has lost focus.
        /// </summary>
        /// <param name="e">FocusOutEvent</param>
        protected virtual void OnFocusOut(FocusOutEvent e)
        {
        }
    }
} // WorldBuilder.Nodes.IO
