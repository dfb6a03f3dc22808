// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a field whose value is
// typed as text.
using System.Globalization;

namespace UnityEngine.UIElements
{
    public abstract class TextInputBaseField<TValueType> : BaseField<TValueType>
    {
        protected TextInputBaseField(string label) : base(label, new VisualElement { name = "unity-text-input" })
        {
            focusable = true;
        }

        /// <summary>With delayed updates a typed value is committed on Enter or when the field loses focus.</summary>
        public bool isDelayed { get; set; }

        public bool isPasswordField { get; set; }

        /// <summary>The value as the field shows it.</summary>
        public string text => System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
    }
}
