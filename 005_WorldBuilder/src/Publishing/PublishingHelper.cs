using System.Linq;
using WorldBuilder.Plugins;

namespace WorldBuilder.Publishing
{
    public static class PublishingHelper
    {
        /// <summary>
        /// The loaded publishing plugin whose target class the target is; null when none is loaded.
        /// </summary>
        public static IPublishingPlugin GetPublishingPluginForPublishingTarget(IReferenceProvider referenceProvider, PublishingTarget publishingTarget)
        {
            return referenceProvider.PluginProvider.GetPlugins<IPublishingPlugin>()
                .FirstOrDefault(plugin => plugin.PublishingTargetType == publishingTarget.GetType());
        }
    }
}
