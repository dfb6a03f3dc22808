// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a whole number entry field.
namespace UnityEngine.UIElements
{
    public class IntegerField : TextInputBaseField<int>
    {
        public IntegerField() : this(null) { }

        public IntegerField(string label) : base(label) { }
    }
}
