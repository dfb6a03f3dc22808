// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): sent by a layout pass when
// an element's size or place changed; the stand-in lays nothing out and so never sends it.
namespace UnityEngine.UIElements
{
    public class GeometryChangedEvent : EventBase { }
}
