using System.Collections;
using UnityEngine;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins;
using WorldBuilder.UI;

namespace WorldBuilder.Core
{
    /// <summary>
    /// The builder's start: loads the project list, sets up the asset slots, builds the side bar
    /// and the projects hub, and then finds the project templates and sets up the developer
    /// dashboard. The hub's setup waits a frame, in which the other objects start, so the plugins
    /// are set up when the templates are looked for.
    /// </summary>
    public class ApplicationStarter : MonoBehaviour
    {
        [SerializeField] private PluginProvider m_PluginProvider;
        [SerializeField] private UISideBarController m_SideBarController;
        [SerializeField] private UIProjectsScreenController m_ProjectsScreenController;
        [SerializeField] private AssetsManager m_AssetsManager;
        [SerializeField] private UIDeveloperDashboardController m_DeveloperDashboardController;

        private IEnumerator Start()
        {
            ProjectManager.FindProjects();
            // The side bar opens the location view, whose placing toolbar reads the asset slots.
            m_AssetsManager.Setup(m_PluginProvider.GetPlugins<IAssetsProvider>());
            m_SideBarController.Setup();
            yield return m_ProjectsScreenController.Setup();
            ProjectTemplateManager.FindTemplates(m_PluginProvider);
            m_DeveloperDashboardController.Setup(m_PluginProvider);
        }
    }
}
