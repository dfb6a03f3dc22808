// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a check box with a text
// beside it; a click turns it.
namespace UnityEngine.UIElements
{
    public class Toggle : BaseField<bool>
    {
        readonly Label m_Text = new Label();

        public Toggle() : this(null) { }

        public Toggle(string label) : base(label, new VisualElement())
        {
            visualInput.Add(m_Text);
        }

        public string text
        {
            get => m_Text.text;
            set => m_Text.text = value ?? "";
        }

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            if (evt is ClickEvent && enabledInHierarchy)
            {
                evt.StopPropagation();
                value = !value;
            }
        }
    }
}
