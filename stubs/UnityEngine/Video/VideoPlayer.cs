// Stand-in for the engine's VideoPlayer component (host program, not rebuilt): it keeps its source,
// settings, where it renders to and its play state; no video is decoded or shown.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly
    }

    public sealed class VideoPlayer : Behaviour
    {
        public string url { get; set; } = "";
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public double time { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Plays only with a source, as the engine does.</summary>
        public void Play() => isPlaying = !string.IsNullOrEmpty(url);

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }
}
