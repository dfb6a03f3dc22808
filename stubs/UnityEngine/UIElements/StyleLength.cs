// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a length style value or
// keyword.
namespace UnityEngine.UIElements
{
    public struct StyleLength
    {
        public Length value;
        public StyleKeyword keyword;

        public StyleLength(Length v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleLength(StyleKeyword k) { value = default; keyword = k; }

        public static implicit operator StyleLength(float v) => new StyleLength(v);
        public static implicit operator StyleLength(StyleKeyword k) => new StyleLength(k);
    }
}
