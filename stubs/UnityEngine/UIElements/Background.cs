// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the image an element's
// background shows.
namespace UnityEngine.UIElements
{
    public struct Background
    {
        public Texture2D texture;
        public Sprite sprite;
        public RenderTexture renderTexture;
    }
}
