// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a number style value or
// keyword.
namespace UnityEngine.UIElements
{
    public struct StyleFloat
    {
        public float value;
        public StyleKeyword keyword;

        public StyleFloat(float v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleFloat(StyleKeyword k) { value = 0f; keyword = k; }

        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
        public static implicit operator StyleFloat(StyleKeyword k) => new StyleFloat(k);
    }
}
