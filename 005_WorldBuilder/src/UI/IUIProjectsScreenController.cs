using System.Collections;
using System.Collections.Generic;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The projects hub: the list of known projects and the selected project's details.
    /// </summary>
    public interface IUIProjectsScreenController
    {
        /// <summary>
        /// The items of the profile menu.
        /// </summary>
        List<DropdownItem> ProfileMenuItems { get; }

        /// <summary>
        /// Builds the hub from the project list and shows it.
        /// </summary>
        IEnumerator Setup();

        /// <summary>
        /// Shows the hub again, with the project list bound anew when updateProjectsSelection is set.
        /// </summary>
        void Show(bool updateProjectsSelection = false);
    }
}
