namespace WorldBuilder.Plugins.UI
{
    public interface IUIElementFactory
    {
    }
}
