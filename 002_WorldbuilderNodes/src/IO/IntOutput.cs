namespace WorldBuilder.Nodes.IO
{
    using System;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a int variable in it
    /// </summary>
    public class IntOutput : StringOutput
    {
        /// <summary>
        /// m_IntValue
        /// </summary>
        int m_IntValue;

        /// <summary>
        /// GetIntValue
        /// </summary>
        Func<int> GetIntValue;

        /// <summary>
        /// IntValue
        /// </summary>
        public int IntValue
        {
            get
            {
                return GetIntValue.Invoke();
            }

            set
            {
                m_IntValue = value;

                if (m_TextField != null)
                    m_TextField.value = m_IntValue.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// InternalIntValue
        /// </summary>
        int InternalGetIntValue()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                if (inputBase.HasValidConnection())
                    return inputBase.GetInt();
            }

            return m_IntValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">The output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        /// <param name="canEdit">Can the value be edited in the UI</param>
        public IntOutput(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<int> getValue = null, bool canEdit = false) : base(nodeTree, ownerGuid, outputGuid, null, canEdit)
        {
            if (getValue != null)
                GetIntValue = getValue;
            else
                GetIntValue = InternalGetIntValue;

            Type = NodeFactory.VarType.Int;
            m_SymbolColor = NodeTree.VarTypeColor(NodeFactory.VarType.Int);
        }

        /// <summary>
        /// Parse the typed text with the invariant culture; the stored value changes only when it
        /// parses.
        /// </summary>
        bool ParseValue(string valueString)
        {
            int value;
            if (!int.TryParse(valueString.Trim(' '), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return false;

            m_IntValue = value;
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
            IntValue = m_IntValue;
        }
    }
} // WorldBuilder.Nodes.IO
