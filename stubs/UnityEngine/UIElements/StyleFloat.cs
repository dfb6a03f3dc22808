// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a number style value, not
// kept: nothing is laid out by it.
namespace UnityEngine.UIElements
{
    public struct StyleFloat
    {
        public static implicit operator StyleFloat(float v) => new StyleFloat();
    }
}
