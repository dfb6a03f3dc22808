namespace WorldBuilder.AssetManagment
{
    public class AssetImport : IAssetImporter
    {
    }
}
