// Stand-in for the engine's AudioSource component (host program, not rebuilt): it keeps whether it
// plays; no sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
