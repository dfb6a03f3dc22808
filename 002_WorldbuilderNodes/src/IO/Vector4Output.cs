namespace WorldBuilder.Nodes.IO
{
    using System;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a vector4 variable in it
    /// </summary>
    public class Vector4Output : StringOutput
    {
        /// <summary>
        /// m_Vector4Value
        /// </summary>
        Vector4 m_Vector4Value;

        /// <summary>
        /// GetVector4Value
        /// </summary>
        Func<Vector4> GetVector4Value;

        /// <summary>
        /// Vector4Value
        /// </summary>
        public Vector4 Vector4Value
        {
            get
            {
                // A valid linked connection takes priority over the stored value when the default
                // getter is used.
                return GetVector4Value.Invoke();
            }

            set
            {
                // Setting the field text fires a change event that parses this formatted value
                // again; that text is rounded, so the exact value is stored after it.
                if (m_TextField != null)
                    m_TextField.value = value.ToString();

                m_Vector4Value = value;
            }
        }

        /// <summary>
        /// InternalGetVector4Value
        /// </summary>
        /// <returns></returns>
        Vector4 InternalGetVector4Value()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                if (inputBase.HasValidConnection())
                    return inputBase.GetVector4();
            }

            return m_Vector4Value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">THe output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        /// <param name="canEdit">Can the value be edited in the UI</param>
        public Vector4Output(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<Vector4> getValue = null, bool canEdit = false) : base(nodeTree, ownerGuid, outputGuid, null, canEdit)
        {
            if (getValue != null)
                GetVector4Value = getValue;
            else
                GetVector4Value = InternalGetVector4Value;

            // The stored value starts from the getter so the first display matches it.
            m_Vector4Value = GetVector4Value.Invoke();
            Type = NodeFactory.VarType.Vector4;
            m_SymbolColor = NodeTree.VarTypeColor(NodeFactory.VarType.Vector4);
        }

        /// <summary>
        /// Parse out values, since we can't assume the user will type it in correct
        /// </summary>
        /// <param name="valueString">The string submitted</param>
        /// <returns></returns>
		bool ParseValue(string valueString)
		{
			// The outer parentheses are trimmed so text produced by the setter parses back;
			// StringValue keeps the trimmed text even on failure.
			StringValue = valueString.Trim(new char[] { '(', ')' });
			string[] strings = StringValue.Split(',', StringSplitOptions.None);
			// Exactly four comma-separated parts are required; empty parts are kept and then fail
			// to parse.
			if (strings.Length != 4)
				return false;

			for (int i = 0; i < strings.Length; i++)
				strings[i] = strings[i].Trim(' ');

			CultureInfo prev = CultureInfo.CurrentCulture;

			float x, y, z, w;

			// Need to do this here since Unity sucks
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				if (!float.TryParse(strings[0], out x))
					return false;
				if (!float.TryParse(strings[1], out y))
					return false;
				if (!float.TryParse(strings[2], out z))
					return false;
				if (!float.TryParse(strings[3], out w))
					return false;
			}
			finally
			{
				// Restoring in finally covers every early return from a failed component.
				CultureInfo.CurrentCulture = prev;
			}

			// Nothing is stored unless all four components parse, so the last good vector survives
			// a bad edit.
			m_Vector4Value = new Vector4(x, y, z, w);
			return true;
		}

        /// <summary>
        /// OnValueChanged
        /// </summary>
        /// <param name="e">ChangeEvent</param>
        protected override void OnValueChanged(ChangeEvent<string> e)
        {
            if (ParseValue(e.newValue))
            {
                m_TextBackground.style.backgroundColor = m_TextDefaultColor;
            }
            else
                m_TextBackground.style.backgroundColor = TextWarningColor;
        }

        /// <summary>
        /// The field has lost focus, update values.
        /// </summary>
        /// <param name="e">EventBase</param>
        protected override void OnFocusOut(FocusOutEvent e)
        {
            // Leaving the field replaces invalid text with the last vector that parsed.
            Vector4Value = m_Vector4Value;
        }
    }
} // WorldBuilder.Nodes.IO
