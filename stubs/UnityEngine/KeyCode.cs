// Stand-in for the Unity engine's key codes (host program, not rebuilt): the keys the builder reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        KeypadEnter = 271
    }
}
