// Stand-in for the engine's Light component (host program, not rebuilt): it holds the light's
// values with the engine's defaults; nothing is lit.
namespace UnityEngine
{
    public enum LightShadows
    {
        None,
        Soft
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; } = LightShadows.None;
    }
}
