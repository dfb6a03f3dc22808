using System;
using System.Collections.Generic;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A button that opens a menu of items; a null item label is a separator.
    /// </summary>
    public interface IUIDropdownMenu
    {
        /// <summary>Shows the items of the given list, read each time the menu opens.</summary>
        void AddMenuItemsList(List<DropdownItem> items);

        void AddMenuItem(string label, Action<DropdownItem> action = null);

        void AddSeparator();
    }
}
