// Stand-in for the Unity engine's data assets (host program, not rebuilt).
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
