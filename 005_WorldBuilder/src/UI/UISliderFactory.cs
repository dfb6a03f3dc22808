/*
 * Builds UI Toolkit sliders in three layouts: a plain labeled slider, an inspector row whose
 * slider has its label stripped out, and a column of three X/Y/Z slider rows wrapped in an
 * IUIVector3Slider. Each path sets whether the input field is shown and tags the slider and its
 * embedded TextField with USS classes. It can also append a unit label inside the slider before
 * attaching the result to the caller's container. When a SignalConnector is supplied, the
 * inspector variants hand their container, not the slider, to UISignalConnectorFactory.
 */
using System.Linq;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
    public class UISliderFactory
    {
        private const string INSPECTOR_SLIDER_STYLE_NAME = "slider-inspector";
        private const string DEFAULT_SLIDER_STYLE_NAME = "slider-default";
        private const string TEXT_FIELD_FANCY_STYLE_NAME = "text-field-fancy";
        private const string SLIDER_INPUT_FIELD_STYLE_NAME = "slider-default-input-field";
        private const string UNIT_LABEL_STYLE_NAME = "slider-default-unit-label";
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";
        private const string INSPECTOR_SLIDER_VECTOR3_LABEL_STYLE_NAME = "slider-inspector-vector3-label";


        /// <summary>
        /// Creates a labeled slider spanning start to end and adds it to parent, which is
        /// dereferenced without a null check and so must be non-null here. Default classes are
        /// applied only when the styles flags overlap SliderStyles.Default.
        /// </summary>
        public Slider CreateSlider(VisualElement parent, string label, float start, float end, bool showInputField, SliderStyles styles = SliderStyles.Default, string unit = "")
        {
            Slider slider = new Slider(label, start, end);
            slider.showInputField = showInputField;

            if (IsStyle(SliderStyles.Default, styles))
                slider.AddToClassList(DEFAULT_SLIDER_STYLE_NAME);

            if (showInputField)
            {
                // The null-conditional calls below skip styling if the query finds no TextField
                // inside the slider.
                TextField textField = slider.Q<TextField>();
                if (IsStyle(SliderStyles.Default, styles))
                {
                    textField?.AddToClassList(TEXT_FIELD_FANCY_STYLE_NAME);
                    textField?.AddToClassList(SLIDER_INPUT_FIELD_STYLE_NAME);
                }
            }

            if (!string.IsNullOrEmpty(unit))
            {
                Label unitLabel = new Label(unit);
                if (IsStyle(SliderStyles.Default, styles))
                    unitLabel.AddToClassList(UNIT_LABEL_STYLE_NAME);
                // Index 1 is the slider's second child, the one after the label element, so the
                // unit text sits with the input area rather than with the label.
                slider.Children().ToArray()[1].Add(unitLabel);
            }

            parent.Add(slider);
            return slider;
        }

        /// <summary>
        /// Wraps a label-less slider in a horizontal inspector-entry row. Parent may be null, which
        /// leaves the row detached although the slider is still returned.
        /// </summary>
        public Slider CreateInspectorSlider(IReferenceProvider referenceProvider, UISignalConnectorFactory signalConnectorFactory, VisualElement parent, float start, float end, bool showInputField, string unit = "", SignalConnector signalConnector = null)
        {
            VisualElement visualElement = new VisualElement();
            visualElement.style.flexDirection = FlexDirection.Row;
            visualElement.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            parent?.Add(visualElement);

            Slider slider = new Slider("", start, end);
            slider.showInputField = showInputField;
            slider.AddToClassList(INSPECTOR_SLIDER_STYLE_NAME);
            // Removing the label element shifts the remaining children down, which is why the unit
            // label below uses index 0 instead of the index 1 used in CreateSlider.
            slider.labelElement.RemoveFromHierarchy();

            if (showInputField)
            {
                TextField textField = slider.Q<TextField>();
                textField?.AddToClassList(TEXT_FIELD_FANCY_STYLE_NAME);
                textField?.AddToClassList(SLIDER_INPUT_FIELD_STYLE_NAME);
            }

            if (!string.IsNullOrEmpty(unit))
            {
                Label unitLabel = new Label(unit);
                unitLabel.AddToClassList(UNIT_LABEL_STYLE_NAME);
                slider.Children().ToArray()[0].Add(unitLabel);
            }

            visualElement.Add(slider);

            if (signalConnector != null)
            {
                // The connector is built on the row container, and the object the factory returns
                // is not kept.
                signalConnectorFactory.CreateSignalConnector(referenceProvider, visualElement, signalConnector);
            }

            return slider;
        }

        /// <summary>
        /// Stacks three identically configured sliders in a vertical container, one per axis, each
        /// in its own row led by an X, Y or Z label.
        /// </summary>
        public IUIVector3Slider CreateInspectorVector3Slider(IReferenceProvider referenceProvider, UILabelFactory labelFactory, UISignalConnectorFactory signalConnectorFactory, VisualElement parent, float start, float end, bool showInputField, string unit = "", SignalConnector[] signalConnectors = null)
        {
            VisualElement visualElement = new VisualElement();
            visualElement.style.flexDirection = FlexDirection.Column;
            visualElement.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            parent?.Add(visualElement);

            Slider[] sliders = new Slider[3]
            {
                new Slider("", start, end),
                new Slider("", start, end),
                new Slider("", start, end)
            };

            foreach (Slider slider in sliders)
            {
                slider.showInputField = showInputField;
                slider.AddToClassList(INSPECTOR_SLIDER_STYLE_NAME);
                slider.labelElement.RemoveFromHierarchy();

                if (showInputField)
                {
                    TextField textField = slider.Q<TextField>();
                    textField?.AddToClassList(TEXT_FIELD_FANCY_STYLE_NAME);
                    textField?.AddToClassList(SLIDER_INPUT_FIELD_STYLE_NAME);
                }

                if (!string.IsNullOrEmpty(unit))
                {
                    Label unitLabel = new Label(unit);
                    unitLabel.AddToClassList(UNIT_LABEL_STYLE_NAME);
                    slider.Children().ToArray()[0].Add(unitLabel);
                }
            }

            VisualElement[] rows = new VisualElement[3]
            {
                new VisualElement(),
                new VisualElement(),
                new VisualElement()
            };

            string[] vectorTags = new string[3]
            {
                "X",
                "Y",
                "Z"
            };

            for (int i = 0; i < rows.Length; i++)
            {
                VisualElement row = rows[i];
                row.style.flexDirection = FlexDirection.Row;

                Label label = labelFactory.CreateLabel(row, vectorTags[i], LabelStyles.Normal);
                label.AddToClassList(INSPECTOR_SLIDER_VECTOR3_LABEL_STYLE_NAME);

                row.Add(label);
                row.Add(sliders[i]);
                visualElement.Add(row);

                // signalConnectors is indexed per axis, so when it is non-null it needs at least
                // three entries. A null entry simply leaves that axis without a connector. Each
                // connector's Root is added to the column right after its row, so with connectors
                // on X and Y the order is X row, X connector, Y row, Y connector, Z row.
                if (signalConnectors != null && signalConnectors[i] != null)
                {
                    IUISignalConnector signalConnector = signalConnectorFactory.CreateSignalConnector(referenceProvider, visualElement, signalConnectors[i]);
                    visualElement.Add(signalConnector.Root);
                }
            }

            // Slider order matches the tags: sliders[0] is X, sliders[1] is Y and sliders[2] is Z.
            return new UIVector3Slider(sliders[0], sliders[1], sliders[2], visualElement);
        }

        private bool IsStyle(SliderStyles checkStyle, SliderStyles styles)
        {
            return (styles & checkStyle) != 0;
        }
    }
}
