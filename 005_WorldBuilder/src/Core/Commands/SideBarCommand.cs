/*
 * Broadcasts a side bar page name to the subscribers of a static event when run.
 */
using System;
using WorldBuilder.Plugins;

namespace WorldBuilder.Core.Commands
{
    /// <summary>
    /// Tells the listeners which side bar page is open.
    /// </summary>
    public class SideBarCommand : Command
    {
        /// <summary>
        /// Static, so listeners subscribe without holding any command instance.
        /// </summary>
        public static event Action<string> OnMenuItemOpened;

        private readonly string m_MenuItemName;

        public SideBarCommand(string menuItemName)
        {
            m_MenuItemName = menuItemName;
        }

        public override bool Do(IReferenceProvider referenceProvider)
        {
            OnMenuItemOpened?.Invoke(m_MenuItemName);
            // Reports success even when no listener is subscribed.
            return true;
        }
    }
}
