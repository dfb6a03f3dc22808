// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): the phase of an event's dispatch.
namespace UnityEngine.UIElements
{
    public enum PropagationPhase
    {
        TrickleDown,
        AtTarget,
        BubbleUp
    }
}
