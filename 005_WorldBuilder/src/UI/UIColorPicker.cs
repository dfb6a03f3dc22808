/*
 * Keeps one colour in step across four sliders, a hex field and a swatch, and passes each user
 * edit outward. Slider and hex edits go through ChangeColor, which redraws the controls through
 * ShowColor and then tells the external colour field and the callback. Show redraws the same way
 * but tells no one. ShowColor writes the controls with SetValueWithoutNotify, so redrawing never
 * fires the slider or hex callbacks again. The window starts hidden, and the close button only
 * hides it.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A window with a slider for each of red, green, blue and alpha (0 to 255), a hex text field
    /// and a swatch of the colour. Every change is handed at once to the external colour field and
    /// to the picker's callback.
    /// </summary>
    public class UIColorPicker : IUIColorPicker
    {
        private readonly VisualElement m_Window;
        private readonly Slider[] m_Sliders;
        private readonly TextField m_HexField;
        private readonly UIColorField m_Swatch;
        private readonly System.Action<Color> m_Callback;
        /// <summary>
        /// Set by SetExternalColorField and may stay null; ChangeColor skips it while it is null.
        /// </summary>
        private IUIColorField m_ExternalColorField;
        private Color m_Color = Color.white;

        public UIColorPicker(VisualElement window, Slider[] rgbaSliders, TextField hexField, UIColorField swatch, Button closeButton, System.Action<Color> callback)
        {
            m_Window = window;
            m_Sliders = rgbaSliders;
            m_HexField = hexField;
            m_Swatch = swatch;
            m_Callback = callback;

            foreach (Slider slider in m_Sliders)
            {
                // A change on any slider rebuilds the colour from all four sliders, each 0 to 255
                // divided by 255: 255, 128, 0, 255 gives (1, about 0.502, 0, 1). The array must
                // hold at least four sliders in red, green, blue, alpha order.
                slider.RegisterValueChangedCallback(evt => ChangeColor(new Color(m_Sliders[0].value / 255f, m_Sliders[1].value / 255f, m_Sliders[2].value / 255f, m_Sliders[3].value / 255f)));
            }
            m_HexField.RegisterValueChangedCallback(evt =>
            {
                // Text that doesn't parse is ignored, so half-typed input leaves the current
                // colour unchanged.
                if (TryParseHex(evt.newValue, out Color color))
                    ChangeColor(color);
            });
            closeButton.clicked += () => m_Window.style.display = DisplayStyle.None;
            m_Window.style.display = DisplayStyle.None;
        }

        public void Show(Color color)
        {
            ShowColor(color);
            // Adding the window to its own parent again moves it to the end of the parent's
            // children, so it is drawn above its siblings.
            m_Window.parent?.Add(m_Window);
            m_Window.style.display = DisplayStyle.Flex;
        }

        public void SetExternalColorField(IUIColorField colorField)
        {
            m_ExternalColorField = colorField;
        }

        public void SetWindowOffset(Vector2 offset)
        {
            m_Window.style.left = offset.x;
            m_Window.style.top = offset.y;
        }

        public void SetParent(VisualElement parent)
        {
            parent.Add(m_Window);
        }

        private void ChangeColor(Color color)
        {
            ShowColor(color);
            m_ExternalColorField?.ChangeColor(color);
            m_Callback?.Invoke(color);
        }

        private void ShowColor(Color color)
        {
            m_Color = color;
            // Slider values are rounded to whole steps. Channels outside 0 to 1 are not clamped
            // here, unlike in ToHex.
            m_Sliders[0].SetValueWithoutNotify(Mathf.Round(color.r * 255f));
            m_Sliders[1].SetValueWithoutNotify(Mathf.Round(color.g * 255f));
            m_Sliders[2].SetValueWithoutNotify(Mathf.Round(color.b * 255f));
            m_Sliders[3].SetValueWithoutNotify(Mathf.Round(color.a * 255f));
            m_HexField.SetValueWithoutNotify(ToHex(color));
            m_Swatch.ChangeColor(color);
        }

        private static string ToHex(Color color)
        {
            // After clamping, each channel becomes two uppercase hex digits. For example, (1, 0.5,
            // 0, 1) becomes 255, 128, 0, 255, which gives "#FF8000FF".
            return "#" + ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
        }

        private static int ToByte(float channel)
        {
            return (int)Mathf.Round(Mathf.Clamp(channel, 0f, 1f) * 255f);
        }

        /// <summary>
        /// Takes RRGGBB or RRGGBBAA, with or without a leading #; six digits give an opaque colour.
        /// </summary>
        private static bool TryParseHex(string text, out Color color)
        {
            color = default;
            string hex = (text ?? "").Trim().TrimStart('#');
            // Only 6 or 8 digits get past the length check, and 8 hex digits fit a uint. The
            // HexNumber style rejects a '#', which is why it is trimmed above.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                return false;
            if (hex.Length == 6)
                value = (value << 8) | 0xFF;
            // Bytes are read from the top down as red, green, blue, alpha. The top byte needs no
            // mask, because shifting a uint by 24 leaves only 8 bits.
            color = new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }
}
