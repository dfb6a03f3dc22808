// Stand-in for the Unity engine's UI Toolkit toggle (host program, not rebuilt): a bool value;
// a click flips it.
namespace UnityEngine.UIElements
{
    public class Toggle : BaseField<bool>
    {
        public Toggle() : this(null) { }

        public Toggle(string label)
        {
            this.label = label;
            focusable = true;
        }

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            if (evt is ClickEvent && evt.currentTarget == this)
                value = !value;
        }
    }
}
