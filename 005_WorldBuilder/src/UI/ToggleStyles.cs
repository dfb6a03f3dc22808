using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a toggle built by UIToggleFactory; NONE and Plain add no look.
    /// </summary>
    [Flags]
    public enum ToggleStyles
    {
        NONE = 0,
        Standard = 1 << 0,
        StandardLeft = 1 << 1,
        Fancy = 1 << 2,
        Plain = 1 << 3
    }
}
