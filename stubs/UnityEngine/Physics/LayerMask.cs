// Stand-in for the engine's layer masks (host program, not rebuilt): a bit per layer; every object
// is on the Default layer, 0.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
