/*
 * Builds three kinds of dropdown. One is a plain DropdownField of strings. Another is a custom
 * dropdown: a styled root holding one button, passed to UIDropdownField. The last is asset and
 * object pickers, which receive this factory and fixed pairs of dropdown and label styles. Plain
 * and custom dropdowns share AddStyleClasses to turn DropdownStyles flags into classes.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Components;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds dropdowns of strings, the entry-by-entry dropdown, and the asset and object
    /// pickers. A null parent leaves the dropdown for the caller to place.
    /// </summary>
    public class UIDropdownFactory
    {
        /// <summary>
        /// Each string must match a class selector in the stylesheets.
        /// </summary>
        private const string INSPECTOR_DROPDOWN_STYLE_NAME = "dropdown-inspector";
        private const string HORIZONTAL_CENTERED_DROPDOWN_STYLE_NAME = "dropdown-horizontal-centered";
        private const string LABEL_STYLE_DROPDOWN_STYLE_NAME = "dropdown-label-style";
        private const string BACKGROUND_LIGHT_SHADOW_ROUNDED_DROPDOWN_STYLE_NAME = "dropdown-background-light-shadow-rounded";
        private const string DROPDOWN_FIELD_STYLE_NAME = "dropdown-field";
        private const string DROPDOWN_FIELD_BUTTON_STYLE_NAME = "dropdown-field-button";
        private const string DROPDOWN_FIELD_BUTTON_NAME = "DropdownFieldButton";

        /// <summary>
        /// The start index is shown without a change event; labelStyles style the dropdown's own
        /// label.
        /// </summary>
        public DropdownField CreateDropdownField(VisualElement parent, string labelText, List<string> entries, int startIndex, DropdownStyles dropdownStyles, LabelStyles labelStyles, string name = "", string tooltip = "")
        {
            // labelText becomes the field's own label, which labelStyles styles further down.
            DropdownField dropdownField = new DropdownField(labelText);
            dropdownField.name = name;
            dropdownField.tooltip = tooltip;
            dropdownField.choices = entries;
            // A negative or too-large start index leaves the field with no value; for example,
            // index 3 with three entries sets nothing. SetValueWithoutNotify keeps building from
            // firing change callbacks. entries must not be null, because Count is read here.
            if (startIndex >= 0 && startIndex < entries.Count)
                dropdownField.SetValueWithoutNotify(entries[startIndex]);

            AddStyleClasses(dropdownField, dropdownStyles);
            // Label classes go on the field's labelElement, not on the field, through
            // UILabelFactory's shared helper.
            UILabelFactory.AddStyleClasses(dropdownField.labelElement, labelStyles);

            parent?.Add(dropdownField);
            return dropdownField;
        }

        public IUIDropdownField CreateDropdownField(IReferenceProvider referenceProvider, VisualElement parent, Action selectedCallback, DropdownStyles styles, bool isDropup, UIDocument document)
        {
            VisualElement root = new VisualElement();
            // The base class is always added, then one class for each flag that is set.
            root.AddToClassList(DROPDOWN_FIELD_STYLE_NAME);
            AddStyleClasses(root, styles);

            Button button = new Button();
            // Every custom dropdown's button has this same name, so a name lookup inside its root
            // finds it.
            button.name = DROPDOWN_FIELD_BUTTON_NAME;
            button.AddToClassList(DROPDOWN_FIELD_BUTTON_STYLE_NAME);
            root.Add(button);

            parent?.Add(root);
            // The root and button go to UIDropdownField even when there is no parent, leaving the
            // caller to place the root.
            return new UIDropdownField(root, button, selectedCallback, isDropup, document);
        }

        public IUIAssetSelectionDropdownField CreateAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId, Action<Asset> onSelectedCallback, bool createNoneEntry, string noneEntryLabel)
        {
            // The plain asset picker uses Normal dropdown and label styles.
            return new UIAssetSelectionDropdownField(this, parent, DropdownStyles.Normal, LabelStyles.Normal, assetType, label, selectedAssetId, onSelectedCallback, createNoneEntry, noneEntryLabel);
        }

        public IUIAssetSelectionDropdownField CreateInspectorAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId, Action<Asset> onSelectedCallback, bool createNoneEntry, string noneEntryLabel)
        {
            // Differs from the plain asset picker only in its inspector dropdown and label styles.
            return new UIAssetSelectionDropdownField(this, parent, DropdownStyles.InspectorDropdown, LabelStyles.InspectorDesc, assetType, label, selectedAssetId, onSelectedCallback, createNoneEntry, noneEntryLabel);
        }

        public IUIObjectSelectionDropdownField CreateObjectSelectionDropdownField(VisualElement parent, string label, Guid selectedObjectId, Type filterDataType, Action<ObjectIdentifierData> onSelectedCallback, bool createNoneEntry, string noneEntryLabel)
        {
            // The object picker always uses the inspector styles. filterDataType is passed on
            // unchanged to narrow the listed objects.
            return new UIObjectSelectionDropdownField(this, parent, DropdownStyles.InspectorDropdown, LabelStyles.InspectorDesc, label, selectedObjectId, filterDataType, onSelectedCallback, createNoneEntry, noneEntryLabel);
        }

        private void AddStyleClasses(VisualElement element, DropdownStyles styles)
        {
            // Each flag is tested on its own, so InspectorDropdown together with
            // HorizontalCentered adds both classes. Flags not tested here add nothing.
            if ((styles & DropdownStyles.InspectorDropdown) != 0)
                element.AddToClassList(INSPECTOR_DROPDOWN_STYLE_NAME);
            if ((styles & DropdownStyles.HorizontalCentered) != 0)
                element.AddToClassList(HORIZONTAL_CENTERED_DROPDOWN_STYLE_NAME);
            if ((styles & DropdownStyles.LabelStyle) != 0)
                element.AddToClassList(LABEL_STYLE_DROPDOWN_STYLE_NAME);
            if ((styles & DropdownStyles.BACKGROUND_LIGHT_SHADOW_ROUNDED) != 0)
                element.AddToClassList(BACKGROUND_LIGHT_SHADOW_ROUNDED_DROPDOWN_STYLE_NAME);
        }
    }
}
