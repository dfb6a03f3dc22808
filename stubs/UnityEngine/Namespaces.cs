// Stand-in for the Unity engine's namespaces (host program, not rebuilt) that project files import
// without calling their members: one type of each keeps the namespace.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
