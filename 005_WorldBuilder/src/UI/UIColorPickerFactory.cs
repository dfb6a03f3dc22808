/*
 * Assembles the picker window from the other factories and returns a UIColorPicker wired to its
 * controls. It also builds colour fields that take the shared picker controller. The window gets a
 * header label, a swatch, one 0 to 255 slider per channel label, a hex field and a close button.
 * The inspector variant of the colour field differs from the plain one only by one style class.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds the colour picker window and the colour fields that open it.
    /// </summary>
    public class UIColorPickerFactory
    {
        private const string COLOR_PICKER_STYLE_NAME = "color-picker";
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";
        /// <summary>
        /// The order here sets the slider order, which UIColorPicker reads as red, green, blue,
        /// alpha. The four entries match the four sliders it indexes.
        /// </summary>
        private static readonly string[] CHANNEL_LABELS = { "R", "G", "B", "A" };

        /// <summary>
        /// The window is built hidden, in parent, with its sliders and hex field in the content
        /// area and a close button in the footer.
        /// </summary>
        public IUIColorPicker CreateColorPicker(IReferenceProvider referenceProvider, UIWindowFactory windowFactory, UIButtonFactory buttonFactory, UISliderFactory sliderFactory, UITextFieldFactory textFieldFactory, UISelectionFactory selectionFactory, VisualElement parent, Action<Color> callback)
        {
            VisualElement window = windowFactory.CreateWindow(parent, WindowStyles.Standard | WindowStyles.Header | WindowStyles.Footer, "ColorPicker", true);
            window.AddToClassList(COLOR_PICKER_STYLE_NAME);
            window.style.position = Position.Absolute;
            // Looks up the children named header, content and footer, which the window is expected
            // to have when built with the Header and Footer flags.
            window.Q("header").Add(new Label("Color"));

            VisualElement content = window.Q("content");
            // The swatch gets no picker controller and no label factory; UIColorPicker only calls
            // its ChangeColor to show the current colour.
            UIColorField swatch = new UIColorField(Color.white, content, null, null, LabelStyles.Normal);
            Slider[] sliders = new Slider[CHANNEL_LABELS.Length];
            for (int i = 0; i < sliders.Length; i++)
                sliders[i] = sliderFactory.CreateSlider(content, CHANNEL_LABELS[i], 0f, 255f, true);
            TextField hexField = textFieldFactory.CreateTextField(content, "Hex", TextFieldStyles.Standard, "ColorPickerHex");

            Button closeButton = buttonFactory.CreateButton(window.Q("footer"), "Close", ButtonStyles.None, "ColorPickerClose");

            return new UIColorPicker(window, sliders, hexField, swatch, closeButton, callback);
        }

        public IUIColorField CreateColorField(Color color, VisualElement parent, UIColorPickerController colorPickerController, UILabelFactory labelFactory, LabelStyles labelStyle, Action<Color> callback, string label)
        {
            return new UIColorField(color, parent, colorPickerController, labelFactory, labelStyle, callback, label);
        }

        public IUIColorField CreateInspectorColorField(Color color, VisualElement parent, UIColorPickerController colorPickerController, UILabelFactory labelFactory, LabelStyles labelStyle, Action<Color> callback, string label)
        {
            UIColorField colorField = new UIColorField(color, parent, colorPickerController, labelFactory, labelStyle, callback, label);
            // The class goes on the field's Root, so inspector stylesheet rules reach the whole
            // entry and not only the swatch.
            colorField.Root.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            return colorField;
        }
    }
}
