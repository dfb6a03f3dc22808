// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a bar showing a value.
namespace UnityEngine.UIElements
{
    public class ProgressBar : VisualElement
    {
        public float value { get; set; }
    }
}
