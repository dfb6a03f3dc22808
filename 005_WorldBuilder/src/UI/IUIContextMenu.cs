using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A menu of items that opens with a right click on its root element.
    /// </summary>
    public interface IUIContextMenu
    {
        void AddMenuItem(string label, Action<DropdownItem> action = null);

        void AddSeparator();
    }
}
