// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a colour style value.
namespace UnityEngine.UIElements
{
    public struct StyleColor
    {
        public Color value;
        public StyleKeyword keyword;

        public StyleColor(Color v) { value = v; keyword = StyleKeyword.Undefined; }

        public static implicit operator StyleColor(Color v) => new StyleColor(v);
    }
}
