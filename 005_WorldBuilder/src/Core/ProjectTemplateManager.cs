/*
 * Gathers the available project templates in two process stages. First, every plugin that provides
 * templates is asked for a process that collects template folder paths. Once all of those succeed,
 * each path is loaded as a template. Loaded templates are sorted with "Empty" first, and then
 * OnTemplatesLoaded fires with a copy of the list. IsSearchingForTemplates is true from the start
 * of FindTemplates until loading succeeds; if either stage fails, it stays true and IsInitialized
 * stays false.
 */
using Daltavio.Processes;
using System;
using System.Collections.Generic;
using System.Linq;
using WorldBuilder.Core.Processes;
using WorldBuilder.Plugins;
using Scripts.Serialization;

namespace WorldBuilder.Core
{
    public static class ProjectTemplateManager
    {
        #region Static Fields
        private static List<ProjectTemplate> m_Templates = new List<ProjectTemplate>();
        private static bool m_Initialized = false;
        private static bool m_IsSearchingForTemplates = false;
        #endregion

        #region Static Properties
        public static bool IsInitialized => m_Initialized;
        public static ProjectTemplate[] Templates => m_Templates.ToArray();
        public static bool IsSearchingForTemplates => m_IsSearchingForTemplates;
        #endregion

        #region Static Events
        public static event Action<ProjectTemplate[]> OnTemplatesLoaded;
        #endregion

        #region Static Methods
        public static void FindTemplates(PluginProvider pluginProvider)
        {
            m_Initialized = false;
            m_IsSearchingForTemplates = true;
            var plugins = pluginProvider.GetPlugins<IProjectTemplateProvider>();
            ContainerProcess getPathsProcess = new ContainerProcess("GetTemplatePathsProcess");
            List<GetProjectTemplatePathProcess> processes = new List<GetProjectTemplatePathProcess>();
            foreach (var plugin in plugins)
            {
                // A plugin may return null, meaning it contributes no paths; it is then left out
                // of both the container and the list read later.
                var process = plugin.CreateGetProjectTemplatePathProcess();
                if (process != null)
                {
                    getPathsProcess.Add(process);
                    processes.Add(process);
                }
            }
            getPathsProcess.onFinished += (status) =>
            {
                if (status == Process.ProcessStatus.SUCCESS)
                {
                    List<string> paths = new List<string>();
                    // Paths are read from each process only after the whole container has
                    // succeeded.
                    foreach (var process in processes)
                    {
                        paths.AddRange(process.Paths);
                    }
                    LoadTemplates(paths);
                }
            };
            getPathsProcess.Start();
        }
        private static void LoadTemplates(List<string> paths)
        {
            m_Templates.Clear();
            ContainerProcess templateChain = new ContainerProcess("LoadProjectTemplatesProcess");
            foreach (var path in paths)
            {
                var loadTemplateProcess = new LoadProjectTemplateProcess(path);
                templateChain.Add(loadTemplateProcess);
                // Each template is added when its own process succeeds; one that ends without a
                // Template is skipped.
                loadTemplateProcess.onFinished += (status) =>
                {
                    if (status == Process.ProcessStatus.SUCCESS)
                    {
                        if (loadTemplateProcess.Template != null)
                        {
                            m_Templates.Add(loadTemplateProcess.Template);
                        }
                    }
                };
            }
            templateChain.onFinished += (status) =>
            {
                if (status == Process.ProcessStatus.SUCCESS)
                {
                    SortTemplates();
                    // IsInitialized is set before the event, but IsSearchingForTemplates only
                    // turns false after the handlers have run.
                    m_Initialized = true;
                    OnTemplatesLoaded?.Invoke(Templates);
                    m_IsSearchingForTemplates = false;
                }
            };
            templateChain.Start();
        }
        /// <summary>
        /// Puts "Empty" first and the rest in descending name order, so Empty, Beach and City
        /// become Empty, City, Beach. With no Empty template, Remove(null) finds nothing and the
        /// order is simply descending.
        /// </summary>
        private static void SortTemplates()
        {
            var emptyTemplate = m_Templates.Find(x => x.Name == "Empty");
            m_Templates.Remove(emptyTemplate);
            m_Templates = m_Templates.OrderBy(x => x.Name).ToList();
            m_Templates.Reverse();
            if (emptyTemplate != null)
            {
                m_Templates.Insert(0, emptyTemplate);
            }
        }
        #endregion
    }

}
