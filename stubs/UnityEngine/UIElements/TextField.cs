// Stand-in for the Unity engine's UI Toolkit text field (host program, not rebuilt): a string value
// with the engine's inner input element.
namespace UnityEngine.UIElements
{
    public class TextField : BaseField<string>
    {
        public const string inputUssClassName = "unity-text-input";

        public TextField() : this(null) { }

        public TextField(string label)
        {
            this.label = label;
            focusable = true;
            SetValueWithoutNotify("");
            Add(new VisualElement { name = inputUssClassName });
        }

        public bool multiline { get; set; }

        public override void SetValueWithoutNotify(string newValue) => base.SetValueWithoutNotify(newValue ?? "");
    }
}
