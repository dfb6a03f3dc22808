using System.Collections.Generic;
using WorldBuilder.Core;

namespace WorldBuilder.Plugins
{
    /// <summary>
    /// Finds the login plugin that signs in alone: a plugin with the ExclusiveLogin feature.
    /// </summary>
    public static class ExlusiveLoginHelper
    {
        /// <summary>
        /// The first login plugin with the ExclusiveLogin feature, or null when none has it.
        /// </summary>
        public static ILogin FindExclusivePlugin(List<ILogin> loginPlugins)
        {
            return loginPlugins.Find(login => login is PluginBase plugin && plugin.Features.HasFlag(PluginFeatureFlags.ExclusiveLogin));
        }
    }
}
