using System;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A page with a title, a row of menu items, and the content area the open item fills.
    /// </summary>
    public interface IUIMenuPage
    {
        /// <summary>Adds an item; buildPage is called with true and the item's page root when it opens, with false when it closes.</summary>
        void RegisterMenuItemLocalized(string name, string labelKey, string tooltipKey, Action<bool, VisualElement> buildPage);

        void OpenMenuItem(string name);
    }
}
