/*
 * Bit flags that a plugin declares; values combine, and None means no features.
 */
namespace WorldBuilder.Plugins
{
    [System.Flags]
    public enum PluginFeatureFlags
    {
        None = 0,
        HasAssetsProvider = 1,
        ExclusiveLogin = 2
    }
}
