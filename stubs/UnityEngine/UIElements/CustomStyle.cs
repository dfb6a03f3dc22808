// Stand-in for the Unity engine's UI Toolkit custom style properties (host program, not rebuilt): a
// custom property (--name) of an element comes from the style sheets' rules for it, ":root" being the
// element that holds the sheet, else, as custom properties inherit, from its nearest parent's.
using System.Globalization;
using System.Linq;

namespace UnityEngine.UIElements
{
    public struct CustomStyleProperty<T>
    {
        public CustomStyleProperty(string propertyName) { name = propertyName; }

        public string name { get; }
    }

    public interface ICustomStyle
    {
        bool TryGetValue(CustomStyleProperty<Color> property, out Color value);
    }

    public partial class VisualElement
    {
        public ICustomStyle customStyle => new CustomStyle(this);

        sealed class CustomStyle : ICustomStyle
        {
            readonly VisualElement m_Element;

            public CustomStyle(VisualElement element) { m_Element = element; }

            /// <summary>A colour written #rrggbb or #rrggbbaa.</summary>
            public bool TryGetValue(CustomStyleProperty<Color> property, out Color value)
            {
                value = default;
                string text = null;
                for (VisualElement element = m_Element; element != null && text == null; element = element.parent)
                    text = element.OwnCustomValue(property.name);
                return TryParseColor(text, out value);
            }
        }

        /// <summary>A colour written #rrggbb or #rrggbbaa.</summary>
        internal static bool TryParseColor(string text, out Color value)
        {
            value = default;
            if (text == null || !text.StartsWith("#") || !uint.TryParse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint rgba))
                return false;
            if (text.Length == 7)
                rgba = (rgba << 8) | 0xff;
            value = new Color((rgba >> 24) / 255f, ((rgba >> 16) & 0xff) / 255f, ((rgba >> 8) & 0xff) / 255f, (rgba & 0xff) / 255f);
            return true;
        }

        string OwnCustomValue(string property)
        {
            string value = null;
            var chain = new System.Collections.Generic.List<VisualElement>();
            for (VisualElement element = this; element != null; element = element.parent)
                chain.Insert(0, element);
            foreach (VisualElement holder in chain)
            {
                foreach (var (classes, properties) in holder.m_StyleSheets.Where(sheet => sheet != null).SelectMany(sheet => sheet.m_Rules))
                {
                    if ((classes.Any(ClassListContains) || (holder == this && classes.Contains(":root"))) && properties.TryGetValue(property, out string found))
                        value = found;
                }
            }
            return value;
        }
    }
}
