// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a translate style value.
namespace UnityEngine.UIElements
{
    public struct StyleTranslate
    {
        public Translate value;
        public StyleKeyword keyword;

        public StyleTranslate(Translate v) { value = v; keyword = StyleKeyword.Undefined; }

        public static implicit operator StyleTranslate(Translate v) => new StyleTranslate(v);
    }
}
