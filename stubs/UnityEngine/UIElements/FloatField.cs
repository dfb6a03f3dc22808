// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a number entry field.
namespace UnityEngine.UIElements
{
    public class FloatField : TextInputBaseField<float>
    {
        public FloatField() : this(null) { }

        public FloatField(string label) : base(label) { }
    }
}
