// Stand-in for the Unity engine's sprites (host program, not rebuilt): a texture's sprite (its part
// and pivot are not kept: nothing is drawn).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture?.name };
    }
}
