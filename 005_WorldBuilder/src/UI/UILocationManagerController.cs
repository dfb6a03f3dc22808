/*
 * Builds the location page from scratch on each call: the root is cleared and a row is created for
 * each location in the open project, plus the create row. Each button's handler calls BuildPage
 * again once its change is done, so the rows, names and the loaded marker always match the
 * project. Closing the page builds nothing; the caller hides the root.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The side bar's location page: the open project's locations, each with load, rename and
    /// delete, and a row that creates a location. The loaded location's entry is marked.
    /// </summary>
    public class UILocationManagerController : MonoBehaviour
    {
        #region Const Fields
        private const string LOADED_ENTRY_STYLE_NAME = "location-manager-entry--loaded";
        #endregion

        #region Serialized Fields
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        [SerializeField] private UIElementFactory m_ElementFactory;
        [SerializeField] private PopupSystem m_PopupSystem;
        #endregion

        #region Methods - Public
        /// <summary>
        /// Builds the page anew each time it opens, and after each change it makes.
        /// </summary>
        public void BuildPage(bool open, VisualElement pageRoot)
        {
            // The elements stay in place on close and are cleared on the next open.
            if (!open)
            {
                return;
            }

            // Clearing first keeps repeated builds from stacking duplicate rows.
            pageRoot.Clear();
            // The cast needs the provider's project to be a Project, or it throws.
            var project = (Project)m_ReferenceProvider.Project;
            m_ElementFactory.CreateLabel(pageRoot, "Locations", LabelStyles.Header1);

            foreach (Location location in project.Locations)
            {
                var entry = m_ElementFactory.CreateContainer(pageRoot, ContainerStyles.HorizontalDirection, location.Name + "Entry");
                // Only the row of the location that LocationManager holds as current gets the
                // loaded style.
                if (location == LocationManager.CurrentLocation)
                {
                    entry.AddToClassList(LOADED_ENTRY_STYLE_NAME);
                }

                // The field starts at the stored name; Rename reads whatever the user has typed
                // into it.
                var nameField = m_ElementFactory.CreateTextField(entry, "", TextFieldStyles.Standard, location.Name + "NameTextField");
                nameField.SetValueWithoutNotify(location.Name);

                m_ElementFactory.CreateButton(entry, "Load", ButtonStyles.None, location.Name + "LoadButton").clicked += () =>
                {
                    // The rebuild is passed as the load's completion callback, so the loaded
                    // marker moves once the load has finished.
                    project.TryLoadLocation(location, () => BuildPage(true, pageRoot));
                };
                m_ElementFactory.CreateButton(entry, "Rename", ButtonStyles.None, location.Name + "RenameButton").clicked += () =>
                {
                    // Either way the page is rebuilt, which resets the field to the name the
                    // location now has.
                    if (!project.TryRenameLocation(location, nameField.value))
                    {
                        m_PopupSystem.ShowErrorPopup($"The location \"{location.Name}\" can't be renamed to \"{nameField.value}\".");
                    }
                    BuildPage(true, pageRoot);
                };
                m_ElementFactory.CreateButton(entry, "Delete", ButtonStyles.None, location.Name + "DeleteButton").clicked += () =>
                {
                    // The location is deleted and the page rebuilt only if the user answers yes.
                    m_PopupSystem.ShowYesNoPopup("Delete location", $"Do you really want to delete the location \"{location.Name}\"?\nThis can't be undone!", () =>
                    {
                        project.DeleteLocation(location);
                        BuildPage(true, pageRoot);
                    });
                };
            }

            var createRow = m_ElementFactory.CreateContainer(pageRoot, ContainerStyles.HorizontalDirection, "CreateLocationRow");
            var newNameField = m_ElementFactory.CreateTextField(createRow, "New location", TextFieldStyles.Standard, "NewLocationNameTextField");
            m_ElementFactory.CreateButton(createRow, "Create", ButtonStyles.None, "CreateLocationButton").clicked += () =>
            {
                // Creating loads the new location: the page is built again once that load has finished.
                System.Action<Location> onLoaded = null;
                // The handler removes itself, so it rebuilds once; it is first declared as null
                // because a lambda cannot use a local that is not yet definitely assigned.
                onLoaded = loaded => { LocationManager.OnLocationChanged -= onLoaded; BuildPage(true, pageRoot); };
                LocationManager.OnLocationChanged += onLoaded;
                if (!project.TryCreateLocation(newNameField.value))
                {
                    // On failure nothing will load, so the handler is removed rather than left to
                    // fire on some later location change.
                    LocationManager.OnLocationChanged -= onLoaded;
                    m_PopupSystem.ShowErrorPopup($"A location with the name \"{newNameField.value}\" exists already.");
                }
                // Rebuilds at once too, showing the new row or restoring the page after an error.
                BuildPage(true, pageRoot);
            };
        }
        #endregion
    }
}
