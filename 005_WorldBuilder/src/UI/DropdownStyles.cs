using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a dropdown built by UIDropdownFactory; Normal is the plain dropdown.
    /// </summary>
    [Flags]
    public enum DropdownStyles
    {
        Normal = 0,
        InspectorDropdown = 1 << 0,
        HorizontalCentered = 1 << 1,
        LabelStyle = 1 << 2,
        BACKGROUND_LIGHT_SHADOW_ROUNDED = 1 << 3
    }
}
