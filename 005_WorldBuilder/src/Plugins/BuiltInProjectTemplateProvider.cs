using System.IO;
using UnityEngine;
using WorldBuilder.Core.Processes;

namespace WorldBuilder.Plugins
{
    /// <summary>
    /// Serves the project templates shipped with the builder in StreamingAssets/ProjectTemplates.
    /// </summary>
    public class BuiltInProjectTemplateProvider : PluginBase, IProjectTemplateProvider
    {
        public GetProjectTemplatePathProcess CreateGetProjectTemplatePathProcess()
        {
            return new GetProjectTemplatePathProcess(Path.Combine(Application.streamingAssetsPath, "ProjectTemplates"));
        }
    }
}
