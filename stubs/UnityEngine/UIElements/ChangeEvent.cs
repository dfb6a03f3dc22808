// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the event a field sends
// when its value changes.
namespace UnityEngine.UIElements
{
    public class ChangeEvent<T> : EventBase
    {
        public T previousValue { get; private set; }
        public T newValue { get; private set; }

        public static ChangeEvent<T> GetPooled(T previousValue, T newValue) =>
            new ChangeEvent<T> { previousValue = previousValue, newValue = newValue };
    }
}
