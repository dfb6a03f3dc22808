using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks and parts of a window built by UIWindowFactory; the flags combine.
    /// </summary>
    [Flags]
    public enum WindowStyles
    {
        None = 0,
        BlockingLayer = 1 << 0,
        Standard = 1 << 1,
        AssetImportSelection = 1 << 2,
        Header = 1 << 3,
        Footer = 1 << 4,
        WithoutPadding = 1 << 5,
        Horizontal = 1 << 6,
        Compact = 1 << 7,
        Close = 1 << 8,
        WindowReferenceResolutionSize = 1 << 9,
        SIGNAL_STYLE = 1 << 10,
        Shadow = 1 << 11,
        HideCloseButton = 1 << 12,
        Centered = 1 << 13
    }
}
