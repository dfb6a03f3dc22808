using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a slider built by UISliderFactory.
    /// </summary>
    [Flags]
    public enum SliderStyles
    {
        Default = 1 << 0
    }
}
