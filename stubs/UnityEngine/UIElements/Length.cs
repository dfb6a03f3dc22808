// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a length in pixels or percent.
namespace UnityEngine.UIElements
{
    public enum LengthUnit
    {
        Pixel,
        Percent
    }

    public struct Length
    {
        public float value;
        public LengthUnit unit;

        public Length(float value, LengthUnit unit = LengthUnit.Pixel)
        {
            this.value = value;
            this.unit = unit;
        }

        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);
        public static implicit operator Length(float value) => new Length(value);
    }
}
