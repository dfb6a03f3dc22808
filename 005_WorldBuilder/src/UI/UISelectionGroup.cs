using System.Collections.Generic;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Selection entries of which at most one is selected; with isSelectionRequired the selected
    /// one cannot be deselected by a click.
    /// </summary>
    public class UISelectionGroup : IUISelectionGroup
    {
        public bool IsSelectionRequired { get; }
        public List<UISelectionEntry> Entries { get; } = new List<UISelectionEntry>();

        public UISelectionGroup(bool isSelectionRequired)
        {
            IsSelectionRequired = isSelectionRequired;
        }
    }
}
