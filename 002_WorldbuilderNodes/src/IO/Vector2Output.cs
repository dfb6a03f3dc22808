namespace WorldBuilder.Nodes.IO
{
    using System;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UIElements;

    /// <summary>
    /// Create a connectable output with a vector2 variable in it
    /// </summary>
    public class Vector2Output : StringOutput
    {
        /// <summary>
        /// m_Vector2Value
        /// </summary>
        Vector2 m_Vector2Value;

        /// <summary>
        /// GetVector2Value
        /// </summary>
        Func<Vector2> GetVector2Value;

        /// <summary>
        /// Vector2Value
        /// </summary>
        public Vector2 Vector2Value
        {
            get
            {
                // With a linked input this can differ from what was last typed, since the default
                // getter prefers the connected value.
                return GetVector2Value.Invoke();
            }

            set
            {
                // Writing the text field raises a change event, which parses the formatted text
                // again; that text is rounded, so the exact value is stored after it.
                if (m_TextField != null)
                    m_TextField.value = value.ToString();

                m_Vector2Value = value;
            }
        }

        /// <summary>
        /// InternalGetVector2Value
        /// </summary>
        /// <returns></returns>
        Vector2 InternalGetVector2Value()
        {
            if (LinkedInputReference != NodeTree.INVALID_GUID)
            {
                InputBase inputBase = m_NodeTree.FindInput(LinkedInputReference);

                // A link with no valid connection falls back to the locally stored value.
                if (inputBase.HasValidConnection())
                    return inputBase.GetVector2();
            }

            return m_Vector2Value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeTree">The node tree</param>
        /// <param name="ownerGuid">The owner guid</param>
        /// <param name="outputGuid">THe output guid</param>
        /// <param name="getValue">Callback for this output value</param>
        /// <param name="canEdit">Can the value be edited in the UI</param>
        public Vector2Output(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, Func<Vector2> getValue = null, bool canEdit = false) : base(nodeTree, ownerGuid, outputGuid, null, canEdit)
        {
            if (getValue != null)
                GetVector2Value = getValue;
            else
                GetVector2Value = InternalGetVector2Value;

            // Seeds the stored value from the getter so the field starts showing the current
            // value.
            m_Vector2Value = GetVector2Value.Invoke();
            Type = NodeFactory.VarType.Vector2;
            m_SymbolColor = NodeTree.VarTypeColor(NodeFactory.VarType.Vector2);
        }

        /// <summary>
        /// Parse out values, since we can't assume the user will type it in correct
        /// </summary>
        /// <param name="valueString">The string submitted</param>
        /// <returns></returns>
        bool ParseValue(string valueString)
        {
            // Stripping only the outer parentheses lets the text written by the setter, such as
            // "(1.0, 2.0)", be parsed back; StringValue keeps the stripped text even if
            // parsing fails below.
            StringValue = valueString.Trim(new char[] { '(', ')' });
            // Empty entries are kept, so "1," gives two parts and then fails on the empty
            // second one rather than passing the count check.
            string[] strings = StringValue.Split(',', StringSplitOptions.None);
            if (strings.Length != 2)
                return false;

            for (int i = 0; i < strings.Length; i++)
                strings[i] = strings[i].Trim(' ');

            CultureInfo prev = CultureInfo.CurrentCulture;

            float x, y;

            // Need to do this here since Unity sucks
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                if (!float.TryParse(strings[0], out x))
                    return false;
                if (!float.TryParse(strings[1], out y))
                    return false;
            }
            finally
            {
                // The previous culture is restored even when an early return leaves the try block.
                CultureInfo.CurrentCulture = prev;
            }

            // The backing value changes only after both parts parse, so a bad edit leaves the
            // last good vector in place.
            m_Vector2Value = new Vector2(x, y);
            return true;
        }

        /// <summary>
        /// OnValueChanged
        /// </summary>
        /// <param name="e">ChangeEvent</param>
        protected override void OnValueChanged(ChangeEvent<string> e)
        {
            // The background colour only flags bad input; it never blocks typing.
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
            // Rewriting the field with the last good value replaces any invalid text once focus
            // leaves.
            Vector2Value = m_Vector2Value;
        }
    }
} // WorldBuilder.Nodes.IO
