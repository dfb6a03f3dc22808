// Stand-in for the engine's WaitForEndOfFrame (host program, not rebuilt): the frame loop moves the
// coroutine on in its next step.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
