using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a table's header labels; Normal is the plain header.
    /// </summary>
    [Flags]
    public enum TableLabelStyles
    {
        Normal = 0,
        Dynamic = 1 << 0,
        SHOW_HEADER = 1 << 1
    }
}
