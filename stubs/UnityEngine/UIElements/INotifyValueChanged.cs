// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): an element holding a value
// that sends a ChangeEvent when it changes.
namespace UnityEngine.UIElements
{
    public interface INotifyValueChanged<T>
    {
    }

    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (!(control is VisualElement element))
                return false;
            element.RegisterCallback(callback);
            return true;
        }

        public static bool UnregisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (!(control is VisualElement element))
                return false;
            element.UnregisterCallback(callback);
            return true;
        }
    }
}
