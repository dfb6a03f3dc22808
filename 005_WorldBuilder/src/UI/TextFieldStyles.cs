using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks and checks of a text field built by UITextFieldFactory; the flags combine.
    /// </summary>
    [Flags]
    public enum TextFieldStyles
    {
        Standard = 1 << 0,
        Fancy = 1 << 1,
        Inspector = 1 << 2,
        ConnectorFieldNode = 1 << 3,
        ConnectorFieldInputNode = 1 << 4,
        Validation = 1 << 5,
        ValidateEmail = 1 << 6,
        ValidatePassword = 1 << 7,
        NoBorder = 1 << 8,
        NoMargin = 1 << 9,
        Plain = 1 << 10,
        HalfHeight = 1 << 11,
        CONTINUED_STYLE = 1 << 12,
        TextFieldOneLine = 1 << 13,
        BACKGROUND_LIGHT_START_REVERSED_ALIGNED_INDENTED = 1 << 14,
        BACKGROUND_DARK_FORMAT_REVERSED_INDENTED = 1 << 15
    }
}
