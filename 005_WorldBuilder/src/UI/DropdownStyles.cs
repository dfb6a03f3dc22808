using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a dropdown field, combinable.
    /// </summary>
    [Flags]
    public enum DropdownStyles
    {
        Normal = 0,
        HorizontalCentered = 1,
        LabelStyle = 2,
    }
}
