// Stand-in for the Unity engine's render textures (host program, not rebuilt): a texture a camera or
// video draws into; nothing is drawn here.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
