// Stand-in for the engine's VideoPlayer component (host program, not rebuilt): it keeps its source,
// or clip, settings, where it renders to and its play state; no video is decoded or shown.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        RenderTexture
    }

    public class VideoClip : Object { }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public string url { get; set; } = "";
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public double time { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Plays only with a source, as the engine does.</summary>
        public void Play() => isPlaying = clip != null || !string.IsNullOrEmpty(url);

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }
}
