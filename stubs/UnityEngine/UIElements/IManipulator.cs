// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): behaviour attached to an
// element, such as a drag handler.
namespace UnityEngine.UIElements
{
    public interface IManipulator
    {
        VisualElement target { get; set; }
    }

    public static class VisualElementExtensions
    {
        public static void AddManipulator(this VisualElement ele, IManipulator manipulator)
        {
            if (manipulator != null)
                manipulator.target = ele;
        }
    }
}
