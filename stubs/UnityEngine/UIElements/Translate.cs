// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a move of an element from
// its laid-out place, not kept: nothing is laid out by it.
namespace UnityEngine.UIElements
{
    public struct Translate
    {
        public Translate(Length x, Length y) { }
    }
}
