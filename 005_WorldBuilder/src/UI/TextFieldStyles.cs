using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a text field, combinable.
    /// </summary>
    [Flags]
    public enum TextFieldStyles
    {
        Normal = 0,
        TextFieldOneLine = 1,
    }
}
