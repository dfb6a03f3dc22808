// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a slider between a low and
// a high value, with an optional text field in its input part that shows and takes the value.
using System.Globalization;

namespace UnityEngine.UIElements
{
    public class Slider : BaseField<float>
    {
        TextField m_InputField;

        public Slider(string label, float start = 0f, float end = 10f) : base(label, new VisualElement())
        {
            lowValue = start;
            highValue = end;
            SetValueWithoutNotify(start);
        }

        public float lowValue { get; set; }
        public float highValue { get; set; }

        public bool showInputField
        {
            get => m_InputField != null;
            set
            {
                if (value == showInputField)
                    return;
                if (value)
                {
                    m_InputField = new TextField();
                    m_InputField.SetValueWithoutNotify(Format(this.value));
                    m_InputField.RegisterValueChangedCallback(evt =>
                    {
                        evt.StopPropagation();
                        if (float.TryParse(evt.newValue, NumberStyles.Float, CultureInfo.InvariantCulture, out float typed))
                            this.value = typed;
                        m_InputField.SetValueWithoutNotify(Format(this.value));
                    });
                    visualInput.Add(m_InputField);
                }
                else
                {
                    m_InputField.RemoveFromHierarchy();
                    m_InputField = null;
                }
            }
        }

        /// <summary>Kept between the low and the high value.</summary>
        public override void SetValueWithoutNotify(float newValue)
        {
            float min = System.Math.Min(lowValue, highValue);
            float max = System.Math.Max(lowValue, highValue);
            base.SetValueWithoutNotify(Mathf.Clamp(newValue, min, max));
            m_InputField?.SetValueWithoutNotify(Format(value));
        }

        static string Format(float v) => v.ToString(CultureInfo.InvariantCulture);
    }
}
