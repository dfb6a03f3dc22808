// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a translate style value, not
// kept: nothing is laid out by it.
namespace UnityEngine.UIElements
{
    public struct StyleTranslate
    {
        public StyleTranslate(Translate v) { }
    }
}
