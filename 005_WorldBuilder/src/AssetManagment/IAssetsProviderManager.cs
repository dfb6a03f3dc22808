/*
 * An empty interface: implementing it adds no members to a type.
 */
namespace WorldBuilder.AssetManagment
{
    public interface IAssetsProviderManager
    {
    }
}
