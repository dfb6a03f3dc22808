// Stand-in for the Unity engine's key codes (host program, not rebuilt): the keys the builder reads,
// with the engine's numbers.
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Delete = 127,
        KeypadEnter = 271,
        F8 = 289,
        F12 = 293
    }
}
