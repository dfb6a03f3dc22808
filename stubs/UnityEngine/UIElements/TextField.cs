// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a text entry field.
namespace UnityEngine.UIElements
{
    public class TextField : TextInputBaseField<string>
    {
        public TextField() : this(null) { }

        public TextField(string label) : base(label)
        {
            SetValueWithoutNotify("");
        }

        public bool multiline { get; set; }
    }
}
