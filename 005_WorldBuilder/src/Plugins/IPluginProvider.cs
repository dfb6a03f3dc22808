using System.Collections.Generic;

namespace WorldBuilder.Plugins
{
    public interface IPluginProvider
    {
        /// <summary>
        /// The loaded plugins that implement T.
        /// </summary>
        List<T> GetPlugins<T>();
    }
}
