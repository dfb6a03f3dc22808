namespace WorldBuilder.Plugins.UI
{
    public interface IIconProvider
    {
    }
}
