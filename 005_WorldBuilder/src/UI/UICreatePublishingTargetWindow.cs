/*
 * Each CreateWindow call builds a fresh window with a dropdown of publishing plugin names and a
 * name field. Create looks up the plugin by the chosen name, asks it for a new target, adds that
 * target to the project and then removes the window. Show and Hide only switch the display of a
 * window that exists, and do nothing before CreateWindow or after Close. Close takes the window
 * out of the document, so it must be built again before it can be shown.
 */
using System.Linq;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A window that makes a publishing target: the user chooses one of the loaded publishing
    /// plugins and names the target; Create adds the plugin's new target to the open project.
    /// </summary>
    public class UICreatePublishingTargetWindow
    {
        #region Const Fields
        private const string WINDOW_NAME = "CreatePublishingTargetWindow";
        private const string PLUGIN_FIELD_NAME = "PublishingPluginField";
        private const string NAME_FIELD_NAME = "PublishingTargetNameField";
        #endregion

        #region Fields
        private VisualElement m_Window;
        #endregion

        #region Methods - Public
        /// <summary>
        /// Builds the window in the document, in place of one built before.
        /// </summary>
        public void CreateWindow(IReferenceProvider referenceProvider, UIDocument document)
        {
            // Removing any earlier window first keeps a single copy in the document.
            Close();
            var elementFactory = referenceProvider.ElementFactory;
            // The plugin list is taken once here, and the Create handler searches this list, not a
            // new one.
            var plugins = referenceProvider.PluginProvider.GetPlugins<IPublishingPlugin>();

            m_Window = elementFactory.CreateWindow(document.rootVisualElement, WindowStyles.Standard | WindowStyles.Header | WindowStyles.Footer, WINDOW_NAME, false);
            elementFactory.CreateLabel(m_Window.Q("header"), "Add Publishing Target", LabelStyles.Header1);
            var content = m_Window.Q("content");
            // Entries are plugin names, so the name is the only link from the chosen entry back to
            // its plugin. Index 0 asks for the first plugin to be preselected.
            var pluginField = elementFactory.CreateDropdownField(content, "Plugin", plugins.Select(plugin => plugin.PluginName).ToList(), 0, name: PLUGIN_FIELD_NAME);
            var nameField = elementFactory.CreateTextField(content, "Name", name: NAME_FIELD_NAME);

            var footer = m_Window.Q("footer");
            elementFactory.CreateButton(footer, "Create").clicked += () =>
            {
                // Matching is by name, so if two plugins share a name the first one wins. When
                // nothing matches, Create does nothing and the window stays open.
                var plugin = plugins.FirstOrDefault(p => p.PluginName == pluginField.value);
                if (plugin == null)
                {
                    return;
                }
                ((Project)referenceProvider.Project).AddPublishingTarget(plugin.CreatePublishingTarget(nameField.value));
                // The window is removed only after the target has been added to the project.
                Close();
            };
            // Cancel removes the window without touching the project.
            elementFactory.CreateButton(footer, "Cancel").clicked += Close;
        }

        public void Show()
        {
            if (m_Window != null)
            {
                m_Window.style.display = DisplayStyle.Flex;
            }
        }

        public void Hide()
        {
            if (m_Window != null)
            {
                m_Window.style.display = DisplayStyle.None;
            }
        }
        #endregion

        #region Methods - Private
        private void Close()
        {
            m_Window?.RemoveFromHierarchy();
            m_Window = null;
        }
        #endregion
    }
}
