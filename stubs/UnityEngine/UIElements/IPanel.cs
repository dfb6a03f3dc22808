// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the panel that shows the
// documents; the host has one, with panel coordinates equal to screen coordinates.
namespace UnityEngine.UIElements
{
    public interface IPanel
    {
    }

    sealed class RuntimePanel : IPanel
    {
        public static readonly RuntimePanel Instance = new RuntimePanel();
    }

    public static class RuntimePanelUtils
    {
        public static Vector2 ScreenToPanel(IPanel panel, Vector2 screenPosition) => screenPosition;
    }
}
