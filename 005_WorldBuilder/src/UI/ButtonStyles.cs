using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a button built by UIButtonFactory; the flags combine.
    /// </summary>
    [Flags]
    public enum ButtonStyles
    {
        None = 0,
        Small = 1 << 0,
        Large = 1 << 1,
        Tiled = 1 << 2,
        IconOnly = 1 << 3,
        ICON_FIT_CONTENT = 1 << 4,
        DropdownMenu = 1 << 5,
        MANAGED_BY_PARENT_WIDTH_STYLE = 1 << 6,
        FOLD_OUT_VERTICAL = 1 << 7,
        PRIMARY = 1 << 8,
        AssetManagementDialog = 1 << 9,
        HalfHeight = 1 << 10,
        MarginRight = 1 << 11,
        MarginBottom = 1 << 12
    }
}
