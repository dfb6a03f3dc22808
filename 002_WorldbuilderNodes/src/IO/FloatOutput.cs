namespace WorldBuilder.Nodes.IO
{
    using System;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a float variable in it
    /// </summary>
    public class FloatOutput : StringOutput
    {
        /// <summary>
        /// m_FloatValue
        /// </summary>
        float m_FloatValue;

        /// <summary>
        /// GetFloatValue
        /// </summary>
        Func<float> GetFloatValue;

        /// <summary>
        /// FloatValue
        /// </summary>
        public float FloatValue
        {
            get
            {
                return GetFloatValue.Invoke();
            }

            set
            {
                m_FloatValue = value;

                if (m_TextField != null)
                    m_TextField.value = m_FloatValue.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// InternalFloatValue
        /// </summary>
        float InternalGetFloatValue()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                if (inputBase.HasValidConnection())
                    return inputBase.GetFloat();
            }

            return m_FloatValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        /// <param name="canEdit">Can the value be edited in the UI</param>
        public FloatOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<float> getValue = null, bool canEdit = false) : base(nodeTree, ownerGuid, outputGuid, null, canEdit)
        {
            if (getValue != null)
                GetFloatValue = getValue;
            else
                GetFloatValue = InternalGetFloatValue;

            Type = NodeFactory.VarType.Float;
            m_SymbolColor = NodeTree.VarTypeColor(NodeFactory.VarType.Float);
        }

        /// <summary>
        /// Parse the typed text with the invariant culture; the stored value changes only when it
        /// parses.
        /// </summary>
        bool ParseValue(string valueString)
        {
            float value;
            if (!float.TryParse(valueString.Trim(' '), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return false;

            m_FloatValue = value;
            return true;
        }

        /// <summary>
        /// OnValueChanged
        /// </summary>
        /// <param name="e">ChangeEvent</param>
        protected override void OnValueChanged(ChangeEvent<string> e)
        {
            if (ParseValue(e.newValue))
                m_TextBackground.style.backgroundColor = m_TextDefaultColor;
            else
                m_TextBackground.style.backgroundColor = TextWarningColor;
        }

        /// <summary>
        /// The field has lost focus, update values.
        /// </summary>
        /// <param name="e">EventBase</param>
        protected override void OnFocusOut(FocusOutEvent e)
        {
            FloatValue = m_FloatValue;
        }
    }
} // WorldBuilder.Nodes.IO
