using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a label, combinable.
    /// </summary>
    [Flags]
    public enum LabelStyles
    {
        Normal = 0,
        Bold = 1,
    }
}
