namespace WorldBuilder.AssetManagment
{
    public interface IAssetDatabase
    {
    }
}
