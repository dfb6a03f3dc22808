using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a scroll view built by UIScrollViewFactory; the flags combine.
    /// </summary>
    [Flags]
    public enum ScrollViewStyles
    {
        Thin = 1 << 0,
        DontDrawBorder = 1 << 1
    }
}
