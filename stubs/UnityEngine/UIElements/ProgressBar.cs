// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a bar showing a value,
// with a title.
namespace UnityEngine.UIElements
{
    public class ProgressBar : VisualElement
    {
        public float value { get; set; }
        public string title { get; set; } = "";
    }
}
