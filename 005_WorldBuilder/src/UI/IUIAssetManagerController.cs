namespace WorldBuilder.UI
{
    public interface IUIAssetManagerController
    {
    }
}
