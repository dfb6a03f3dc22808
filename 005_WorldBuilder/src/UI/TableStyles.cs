using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a table built by UITableFactory; Normal is the plain table.
    /// </summary>
    [Flags]
    public enum TableStyles
    {
        Normal = 0,
        Dynamic = 1 << 0,
        SHOW_HEADER = 1 << 1
    }
}
