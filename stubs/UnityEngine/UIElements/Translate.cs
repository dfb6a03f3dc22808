// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a move of an element from
// its laid-out place.
namespace UnityEngine.UIElements
{
    public struct Translate
    {
        public Length x;
        public Length y;

        public Translate(Length x, Length y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
