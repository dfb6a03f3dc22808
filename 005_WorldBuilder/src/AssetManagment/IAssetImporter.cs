namespace WorldBuilder.AssetManagment
{
    public interface IAssetImporter
    {
    }
}
