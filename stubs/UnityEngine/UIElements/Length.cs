// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a length in pixels (a percent
// length keeps only its number: nothing reads its unit).
namespace UnityEngine.UIElements
{
    public struct Length
    {
        public float value;

        public Length(float value)
        {
            this.value = value;
        }

        public static Length Percent(float value) => new Length(value);
        public static implicit operator Length(float value) => new Length(value);
    }
}
