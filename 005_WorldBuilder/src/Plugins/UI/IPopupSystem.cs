namespace WorldBuilder.Plugins.UI
{
    public interface IPopupSystem
    {
    }
}
