namespace WorldBuilder.UI
{
    public interface IUIInspectorController
    {
    }
}
