// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a bar showing a value
// between a low and a high value (0 to 100 unless set), with a title.
namespace UnityEngine.UIElements
{
    public class ProgressBar : VisualElement
    {
        public float lowValue { get; set; }
        public float highValue { get; set; } = 100f;
        public float value { get; set; }
        public string title { get; set; } = "";
    }
}
