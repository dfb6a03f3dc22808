/*
 * Every member but None is a single bit, so styles combine with | and are tested with & or
 * HasFlag.
 */
using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks and layout of a container built by UIContainerFactory; the flags combine.
    /// </summary>
    [Flags]
    public enum ContainerStyles
    {
        /// <summary>
        /// None has no bits, so HasFlag(None) is true for any value; test for it with == instead.
        /// </summary>
        None = 0,
        Top = 1 << 0,
        Bottom = 1 << 1,
        HorizontalDirection = 1 << 2,
        VerticalDirection = 1 << 3,
        FillHorizontal = 1 << 4,
        GrowVertically = 1 << 5,
        Scroll = 1 << 6,
        Translucent = 1 << 7,
        BackgroundIndented = 1 << 8,
        InspectorItem = 1 << 9,
        ROW_GENERAL_CENTER_STYLE = 1 << 10,
        FILTER_BAR = 1 << 11,
        BACKGROUND_DARKER = 1 << 12,
        ROUNDED_BORDER_DARK_BACKGROUND_SHADOW_HORIZONTAL_PADDING_SCROLL = 1 << 13,
        BORDER_BOX_PADDING_AROUND_FROSTED_GLASS = 1 << 14
    }
}
