using WorldBuilder.Core.Processes;

namespace WorldBuilder.Plugins
{
    public interface IProjectTemplateProvider
    {
        /// <summary>
        /// A process that finds the provider's template folders, or null when it has none.
        /// </summary>
        GetProjectTemplatePathProcess CreateGetProjectTemplatePathProcess();
    }
}
