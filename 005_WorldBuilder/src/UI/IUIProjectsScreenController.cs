namespace WorldBuilder.UI
{
    public interface IUIProjectsScreenController
    {
    }
}
