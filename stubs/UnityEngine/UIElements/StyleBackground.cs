// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a background image style
// value.
namespace UnityEngine.UIElements
{
    public struct StyleBackground
    {
        public Background value;

        public StyleBackground(Background v) { value = v; }
        public StyleBackground(Texture2D v) : this(new Background { texture = v }) { }
        public StyleBackground(Sprite v) : this(new Background { sprite = v }) { }

        public static implicit operator StyleBackground(Texture2D v) => new StyleBackground(v);
    }
}
