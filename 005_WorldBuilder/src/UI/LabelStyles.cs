using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Looks of a label built by UILabelFactory; Normal is the plain label.
    /// </summary>
    [Flags]
    public enum LabelStyles
    {
        Normal = 0,
        Fancy = 1 << 0,
        Header1 = 1 << 1,
        InspectorDesc = 1 << 2,
        BackViewIndex1 = 1 << 3,
        Bold = 1 << 4,
        CENTERED = 1 << 5
    }
}
