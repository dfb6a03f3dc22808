namespace WorldBuilder.Plugins.UI
{
    public interface IUIAssetDataProvider
    {
    }
}
