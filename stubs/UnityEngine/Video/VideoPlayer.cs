// Stand-in for the engine's VideoPlayer component (host program, not rebuilt): it keeps its source
// and where it renders to; no video is decoded or shown.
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
    }
}
