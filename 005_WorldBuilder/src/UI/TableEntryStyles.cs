using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a table's rows; None is the plain row.
    /// </summary>
    [Flags]
    public enum TableEntryStyles
    {
        None = 0,
        SHOW_CELL_BORDERS = 1 << 0
    }
}
