// Stand-in for the engine's AudioSource component (host program, not rebuilt): it tells whether it
// plays, which it never does: no sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; }
    }
}
