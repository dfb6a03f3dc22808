/*
 * Declares factory methods that each take the parent element first and return either a UI Toolkit
 * element, such as a Label, Button or field, or one of the builder's wrapper interfaces for
 * composite controls like asset pickers, colour fields and tag sections. Inspector variants take a
 * start value and a change callback, and some also accept a SignalConnector, which links a value
 * to signals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Components;
using WorldBuilder.Signals;
using WorldBuilder.UI;

namespace WorldBuilder.Plugins.UI
{
    /// <summary>
    /// Builds the builder's interface elements for plugins, inspectors and nodes. The Localized
    /// variants take localization keys.
    /// </summary>
    public interface IUIElementFactory
    {
        /// <summary>
        /// Spacers take only the parent and one size, which defaults to 0.
        /// </summary>
        VisualElement CreateSpaceHorizontal(VisualElement parent, float width = 0);
        VisualElement CreateSpaceVertical(VisualElement parent, float height = 0);
        VisualElement CreateSeperatorVertical(VisualElement parent);

        /// <summary>
        /// Windows animate by default; a null blockingLayerClickedCallback, the default, passes no
        /// click handler.
        /// </summary>
        VisualElement CreateWindow(VisualElement parent, WindowStyles styles = WindowStyles.None, string name = "", bool isAnimated = true, Action blockingLayerClickedCallback = null);
        /// <summary>
        /// ContainerStyles is a flag set: HorizontalDirection | Scroll is 4 | 64 = 68, one value
        /// carrying both looks.
        /// </summary>
        VisualElement CreateContainer(VisualElement parent, ContainerStyles styles = ContainerStyles.None, string name = "", string tooltip = "");

        Label CreateLabel(VisualElement parent, string text, LabelStyles styles = LabelStyles.Normal, string name = "", string tooltip = "");
        /// <summary>
        /// Takes a localization key in place of the text; all other parameters match CreateLabel.
        /// </summary>
        Label CreateLabelLocalized(VisualElement parent, string labelKey, LabelStyles styles = LabelStyles.Normal, string name = "", string tooltip = "");

        /// <summary>
        /// ButtonStyles also combine, e.g. IconOnly | Small = 8 | 1 = 9; an icon may be given as a
        /// texture or a sprite, and both are optional.
        /// </summary>
        Button CreateButton(VisualElement parent, string labelText, ButtonStyles styles = ButtonStyles.None, string name = "", string tooltip = "", Texture2D iconTexture = null, Sprite iconSprite = null, string subCaption = "");
        Button CreateButtonLocalized(VisualElement parent, string labelKey, ButtonStyles styles = ButtonStyles.None, string name = "", string tooltip = "", Texture2D iconTexture = null, Sprite iconSprite = null, string subCaption = "");

        TextField CreateTextField(VisualElement parent, string labelText, TextFieldStyles styles = TextFieldStyles.Standard, string name = "", string tooltip = "");
        /// <summary>
        /// valueChanged receives two strings; the float and Vector3 fields below use the same
        /// two-value callback with their own type.
        /// </summary>
        TextField CreateInspectorTextField(VisualElement parent, string labelText, string startValue, Action<string, string> valueChanged = null, string name = "", string tooltip = "");
        /// <summary>
        /// Besides the start value and callback, it takes a unit string and an optional
        /// SignalConnector; the Vector3 field below has the unit but no connector.
        /// </summary>
        FloatField CreateInspectorFloatField(VisualElement parent, string labelText, float startValue, Action<float, float> valueChanged = null, string unit = "", string name = "", string tooltip = "", SignalConnector signalConnector = null);
        FloatField CreateInspectorFloatFieldLocalized(VisualElement parent, string labelKey, float startValue, Action<float, float> valueChanged = null, string unit = "", string name = "", string tooltip = "", SignalConnector signalConnector = null);
        Vector3Field CreateInspectorVector3Field(VisualElement parent, string labelText, Vector3 startValue, Action<Vector3, Vector3> valueChanged = null, string unit = "", string name = "", string tooltip = "");

        /// <summary>
        /// Entries come as a list and startIndex as an index into it; the dropdown's and the
        /// label's looks are set by two separate style values.
        /// </summary>
        DropdownField CreateDropdownField(VisualElement parent, string labelText, List<string> entries, int startIndex, DropdownStyles styles = DropdownStyles.Normal, LabelStyles labelStyles = LabelStyles.Normal, string name = "", string tooltip = "");
        DropdownField CreateInspectorDropdownField(VisualElement parent, string labelText, List<string> entries, int startIndex, string name = "", string tooltip = "");
        /// <summary>
        /// The default selectedAssetId is Guid.Empty, which is what default gives for a Guid.
        /// </summary>
        IUIAssetSelectionDropdownField CreateAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId = default, Action<Asset> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "");
        IUIAssetSelectionDropdownField CreateInspectorAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId = default, Action<Asset> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "");
        IUIObjectSelectionDropdownField CreateObjectSelectionDropdownField(VisualElement parent, string label, Guid selectedObjectId = default, Type filterDataType = default, Action<ObjectIdentifierData> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "");

        IUISelection CreateInspectorTabSelection(VisualElement parent, bool isMultiSelection = false, string name = "", SignalConnector signalConnector = null);

        /// <summary>
        /// Returns the whole row and hands back its text field through the out parameter, so
        /// callers can reach the field directly.
        /// </summary>
        VisualElement CreateSetPathGUI(VisualElement parent, string label, string extentionLabel, string[] extentions, out TextField textField, TextFieldStyles textFieldStyle = TextFieldStyles.Standard, string name = "", string buttonLabel = "...");
        IUIPathsElement CreateSetPathsGUI(VisualElement parent, string label, string extentionLabel, string[] extentions, bool multiplePaths = true, TextFieldStyles textFieldStyle = TextFieldStyles.Standard, string name = "", string buttonLabel = "...");

        /// <summary>
        /// colorField has the type that IUIColorPicker.SetExternalColorField takes, so a picker can
        /// be tied to a field here or later.
        /// </summary>
        IUIColorPicker CreateColorPicker(VisualElement parent, IUIColorField colorField = null, Action<Color> callback = null);
        IUIColorField CreateColorField(VisualElement parent, Color color, Action<Color> callback = null, string label = "");
        IUIColorField CreateInspectorColorField(VisualElement parent, Color color, Action<Color> callback = null, string label = "");

        Slider CreateInspectorSlider(VisualElement parent, float start, float end, bool showInputField = false, string unit = "", SignalConnector signalConnector = null);
        /// <summary>
        /// Unlike the inspector slider, this one takes a label, and showInputField has no default.
        /// </summary>
        Slider CreateSlider(VisualElement parent, string label, float start, float end, bool showInputField, SliderStyles styles = SliderStyles.Default, string unit = "");

        IUISignalConnector CreateInspectorSignalConnector(VisualElement parent, SignalConnector signalConnector, string label);

        /// <summary>
        /// Tags come as a HashSet, so no tag appears twice.
        /// </summary>
        IUITagSection CreateTagSection(VisualElement parent, HashSet<string> tags);
        IUITagSection CreateInspectorTagSection(VisualElement parent, HashSet<string> tags);
    }
}
