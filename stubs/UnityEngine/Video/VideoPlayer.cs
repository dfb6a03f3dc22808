// Stand-in for the Unity engine's video player (host program, not rebuilt): it holds a clip or URL
// and a playing state; no video is decoded.
namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Plays when there is something to play.</summary>
        public void Play() => isPlaying = clip != null || !string.IsNullOrEmpty(url);

        public void Stop() => isPlaying = false;
    }
}
