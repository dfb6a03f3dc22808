/*
 * Builds UI Toolkit input fields (text, integer, float and Vector3) and styles them with USS
 * classes. CreateTextField maps a TextFieldStyles flag set to one base look, an optional validator
 * and independent border and margin modifiers. The inspector helpers create a label in the parent
 * first and then the field, so the label comes before the field in the container. Inspector fields
 * pass both the previous and the new value to an optional callback, and the float variant can also
 * attach a signal connector to its row.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Misc;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
    public class UITextFieldFactory
    {
        private const string STANDARD_TEXT_FIELD_STYLE_NAME = "text-field-standard";
        private const string FANCY_TEXT_FIELD_STYLE_NAME = "text-field-fancy";
        private const string INSPECTOR_TEXT_FIELD_STYLE_NAME = "text-field-inspector";
        private const string INSPECTOR_FLOAT_FIELD_STYLE_NAME = "float-field-inspector";
        private const string NO_BORDER_TEXT_FIELD_STYLE_NAME = "text-field-no-border";
        private const string NO_MARGIN_TEXT_FIELD_STYLE_NAME = "text-field-no-margin";
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";

        private const string NODE_EDITOR_STYLE_NAME = "outputconnector-text-field";
        private const string NODE_EDITOR_MARGIN_STYLE_NAME = "node-editor-text-field-margin";
        private const string NODE_EDITOR_LABEL_TEXT_STYLE_NAME = "node-editor-text-label";

        private const string INSPECTOR_FLOAT_FIELD_UNIT_LABEL_STYLE_NAME = "float-field-inspector-unit-label";
        private const string STANDARD_INT_FIELD_STYLE_NAME = "int-field-standard";
        private const string FANCY_INT_FIELD_STYLE_NAME = "int-field-fancy";

        /// <summary>
        /// Base looks are tested in a fixed priority: Standard, then Fancy, then Inspector, then
        /// the connector-node style, and only the first match is applied. For Fancy | Inspector,
        /// only the fancy class is added.
        /// </summary>
        public TextField CreateTextField(VisualElement parent, string labelText, TextFieldStyles styles = TextFieldStyles.Standard, string name = "", string tooltip = "")
        {
            TextField textField = new TextField();
            textField.name = name;
            textField.label = labelText;
            textField.tooltip = tooltip;


            // The field is attached before its classes are added. With a null parent it is still
            // styled and returned, but unattached.
            parent?.Add(textField);

            if (IsStyle(TextFieldStyles.Standard, styles))
                textField.AddToClassList(STANDARD_TEXT_FIELD_STYLE_NAME);
            else if (IsStyle(TextFieldStyles.Fancy, styles))
                textField.AddToClassList(FANCY_TEXT_FIELD_STYLE_NAME);
            else if (IsStyle(TextFieldStyles.Inspector, styles))
                textField.AddToClassList(INSPECTOR_TEXT_FIELD_STYLE_NAME);
            else if ((styles & TextFieldStyles.ConnectorFieldNode) != 0)
            {
                textField.AddToClassList(NODE_EDITOR_STYLE_NAME);
                textField.labelElement.AddToClassList(NODE_EDITOR_LABEL_TEXT_STYLE_NAME);

                if ((styles & TextFieldStyles.ConnectorFieldInputNode) != 0)
                {
                    textField.AddToClassList(NODE_EDITOR_MARGIN_STYLE_NAME);
                }
            }


            // Validation modes are also exclusive and ordered: non-empty first, then email, then
            // password. The password branch also masks the input.
            if (IsStyle(TextFieldStyles.Validation, styles))
                ValidatorBinder.BindValidationToTextField(textField, Validator.IsNotNullAndEmpty);
            else if (IsStyle(TextFieldStyles.ValidateEmail, styles))
                ValidatorBinder.BindValidationToTextField(textField, Validator.IsValidEmail);
            else if (IsStyle(TextFieldStyles.ValidatePassword, styles))
            {
                textField.isPasswordField = true;
                ValidatorBinder.BindValidationToTextField(textField, Validator.IsPassword);
            }


            // Border and margin modifiers are independent of the choices above, so both may apply
            // together.
            if (IsStyle(TextFieldStyles.NoBorder, styles))
                textField.AddToClassList(NO_BORDER_TEXT_FIELD_STYLE_NAME);
            if (IsStyle(TextFieldStyles.NoMargin, styles))
                textField.AddToClassList(NO_MARGIN_TEXT_FIELD_STYLE_NAME);

            return textField;
        }

        /// <summary>
        /// Integer fields always get the standard integer class and accept no style flags.
        /// </summary>
        public IntegerField CreateIntegerField(VisualElement parent, string labelText, string name = "", string tooltip = "")
        {
            IntegerField integerField = new IntegerField();
            integerField.name = name;
            integerField.label = labelText;
            integerField.tooltip = tooltip;

            parent?.Add(integerField);

            integerField.AddToClassList(STANDARD_INT_FIELD_STYLE_NAME);

            return integerField;
        }

        /// <summary>
        /// The label is created through labelFactory and the field itself gets a null label, so the
        /// text appears as a separate element ahead of the field rather than inside it.
        /// </summary>
        public TextField CreateInspectorTextField(VisualElement parent, UILabelFactory labelFactory, string labelText, string startValue, Action<string, string> valueChanged = null, string name = "", string tooltip = "")
        {
            labelFactory.CreateLabel(parent, labelText);
            TextField textField = CreateTextField(parent, null, TextFieldStyles.Inspector, name, tooltip);
            textField.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            textField.value = startValue;
            // Delayed mode makes the field report a change only when editing is committed, with
            // Enter or on focus loss, so valueChanged fires once per edit rather than on every
            // keystroke.
            textField.isDelayed = true;

            if (valueChanged != null)
                textField.RegisterValueChangedCallback(evt => { valueChanged.Invoke(evt.previousValue, evt.newValue); });

            return textField;
        }

        /// <summary>
        /// Places the float field in a horizontal inspector-entry row and lets it grow to fill that
        /// row, so a signal connector built on the row can sit beside it.
        /// </summary>
        public FloatField CreateInspectorFloatField(IReferenceProvider referenceProvider, UISignalConnectorFactory signalConnectorFactory, VisualElement parent, UILabelFactory labelFactory,  string labelText, float startValue, Action<float, float> valueChanged = null, string unit = "", string name = "", string tooltip = "", SignalConnector signalConnector = null)
        {
            labelFactory.CreateLabel(parent, labelText);
            VisualElement visualElement = new VisualElement();
            visualElement.style.flexDirection = FlexDirection.Row;
            visualElement.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            parent?.Add(visualElement);

            FloatField floatField = new FloatField();
            floatField.value = startValue;
            floatField.tooltip = tooltip;
            floatField.style.flexGrow = 1.0f;
            visualElement?.Add(floatField);

            if (!string.IsNullOrEmpty(unit))
            {
                // The unit label is created inside the field's last child, so it renders within
                // the input area rather than after the field.
                Label unitLabel = labelFactory.CreateLabel(floatField.Children().Last(), unit, LabelStyles.Fancy);
                unitLabel.AddToClassList(INSPECTOR_FLOAT_FIELD_UNIT_LABEL_STYLE_NAME);
            }

            floatField.AddToClassList(INSPECTOR_FLOAT_FIELD_STYLE_NAME);
            floatField.value = startValue;
            floatField.isDelayed = true;

            if (valueChanged != null)
                floatField.RegisterValueChangedCallback(evt => { valueChanged.Invoke(evt.previousValue, evt.newValue); });

            if (signalConnector != null)
                signalConnectorFactory.CreateSignalConnector(referenceProvider, visualElement, signalConnector);

            return floatField;
        }

        /// <summary>
        /// Unlike the float variant there is no wrapping row, and the integer field is added
        /// directly to parent.
        /// </summary>
        public IntegerField CreateInspectorIntegerField(VisualElement parent, UILabelFactory labelFactory, string labelText, int startValue, Action<int, int> valueChanged = null, string unit = "", string name = "", string tooltip = "")
        {
            labelFactory.CreateLabel(parent, labelText);
            IntegerField integerField = new IntegerField();
            integerField.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            integerField.value = startValue;
            integerField.tooltip = tooltip;
            parent?.Add(integerField);

            if (!string.IsNullOrEmpty(unit))
            {
                // The unit label goes into the field's last child, as it does for the float field.
                labelFactory.CreateLabel(integerField.Children().Last(), unit, LabelStyles.Fancy);
            }

            integerField.AddToClassList(INSPECTOR_TEXT_FIELD_STYLE_NAME);
            integerField.value = startValue;
            integerField.isDelayed = true;

            if (valueChanged != null)
                integerField.RegisterValueChangedCallback(evt => { valueChanged.Invoke(evt.previousValue, evt.newValue); });

            return integerField;
        }

        /// <summary>
        /// isDelayed is not set here, so the timing of change events follows the Vector3Field
        /// default.
        /// </summary>
        public Vector3Field CreateInspectorVector3Field(VisualElement parent, UILabelFactory labelFactory, string labelText, Vector3 startValue, Action<Vector3, Vector3> valueChanged = null, string unit = "", string name = "", string tooltip = "")
        {
            labelFactory.CreateLabel(parent, labelText);
            Vector3Field vector3Field = new Vector3Field();
            vector3Field.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            vector3Field.value = startValue;
            vector3Field.tooltip = tooltip;
            parent?.Add(vector3Field);

            if (!string.IsNullOrEmpty(unit))
            {
                // The first child holds the per-axis fields, and each axis gets its own copy of
                // the unit label in its last child. A unit of "m" therefore appears three times.
                foreach (VisualElement axisField in vector3Field.Children().First().Children())
                {
                    labelFactory.CreateLabel(axisField.Children().Last(), unit, LabelStyles.Fancy);
                }
            }

            vector3Field.AddToClassList(INSPECTOR_TEXT_FIELD_STYLE_NAME);
            vector3Field.value = startValue;

            if (valueChanged != null)
                vector3Field.RegisterValueChangedCallback(evt => { valueChanged.Invoke(evt.previousValue, evt.newValue); });

            return vector3Field;
        }

        /// <summary>
        /// The same any-bit overlap test the other factories use.
        /// </summary>
        private bool IsStyle(TextFieldStyles checkStyle, TextFieldStyles styles)
        {
            return (styles & checkStyle) != 0;
        }
    }
}
