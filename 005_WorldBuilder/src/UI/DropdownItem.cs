using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// An item of a dropdown or context menu: its label and the action it runs when chosen. An
    /// item without a label is a separator.
    /// </summary>
    public class DropdownItem
    {
        public string Label { get; }
        public Action<DropdownItem> Action { get; }

        public DropdownItem(string label, Action<DropdownItem> action = null)
        {
            Label = label;
            Action = action;
        }
    }
}
