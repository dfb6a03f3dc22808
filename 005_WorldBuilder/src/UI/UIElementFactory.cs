/*
 * Serves as the one entry point through which UI code builds UI Toolkit elements. Each public
 * method forwards its arguments to one of a set of specialised factories and returns what that
 * factory produces. Most of those factories are plain instances created with the component. The
 * signal-connector and hierarchy-tree factories are serialized and set up in the Inspector,
 * together with the reference provider. Localized variants first resolve a key through the
 * localization system reached via the reference provider, then call the same factory method as the
 * plain variant. Many calls also hand sibling factories, the reference provider or this object to
 * the target factory, so composite widgets build their parts through the same shared instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;
using System;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.Core.Localization;
using WorldBuilder.AssetManagment;
using WorldBuilder.Settings;
using WorldBuilder.Signals;
using WorldBuilder;
using WorldBuilder.Core.Components;

namespace WorldBuilder.UI
{
    /// <summary>
    /// As a MonoBehaviour it lives on a scene object. Its serialized references must be assigned
    /// there before any method that uses them is called, because none of them is checked for null
    /// in this class.
    /// </summary>
    public class UIElementFactory : MonoBehaviour, IUIElementFactory
    {
        /// <summary>
        /// Source of the localization system. It is also passed as-is into the factories that need
        /// shared services, such as float fields, sliders, tag sections, signal connectors, the
        /// color picker and dropdown wrappers.
        /// </summary>
        [SerializeField] ReferenceProvider m_ReferenceProvider;

        /// <summary>
        /// Serialized rather than created in code. It is used by CreateSignalConnector and is also
        /// handed to the float-field, slider and inspector tab-selection factories so those widgets
        /// can attach signal connectors.
        /// </summary>
        [SerializeField] private UISignalConnectorFactory m_SignalConnectorFactory;
        /// <summary>
        /// Serialized so that its own scene references can be set in the Inspector. Every hierarchy
        /// tree is built through it, with this factory passed back in.
        /// </summary>
        [SerializeField] private UIHierachyTreeViewFactory m_HierachyTreeViewFactory;

        /// <summary>
        /// These sub-factories are created once per component at field initialization and reused by
        /// every call. Several are also passed into other sub-factories, for example the label
        /// factory into the text-field, slider and color factories. Widgets built that way
        /// therefore make their parts through these same instances.
        /// </summary>
        private UIUtilityFactory m_UtilityFactory = new UIUtilityFactory();
        private UIWindowFactory m_WindowFactory = new UIWindowFactory();
        private UIContainerFactory m_ContainerFactory = new UIContainerFactory();
        private UIScrollViewFactory m_ScrollViewFactory = new UIScrollViewFactory();
        private UILabelFactory m_LabelFactory = new UILabelFactory();
        private UIButtonFactory m_ButtonFactory = new UIButtonFactory();
        private UIToggleFactory m_ToggleFactory = new UIToggleFactory();
        private UITextFieldFactory m_TextFieldFactory = new UITextFieldFactory();
        private UIDropdownFactory m_DropdownFactory = new UIDropdownFactory();
        private UIDropdownMenuFactory m_DropdownMenuFactory = new UIDropdownMenuFactory();
        private UIContextMenuFactory m_ContextMenuFactory = new UIContextMenuFactory();
        private UITableFactory m_TableFactory = new UITableFactory();
        private UISelectionFactory m_SelectionFactory = new UISelectionFactory();
        private UISetPathGUIFactory m_SetPathGUIFactory = new UISetPathGUIFactory();
        private UIMenuPageFactory m_MenuPageFactory = new UIMenuPageFactory();
        private UISearchFieldFactory m_SearchFieldFactory = new UISearchFieldFactory();
        private UIColorPickerFactory m_ColorPickerFactory = new UIColorPickerFactory();
        private UISelectionEntryFactory m_SelectionEntryFactory = new UISelectionEntryFactory();
        private UIPathPanelFactory m_PathPanelFactory = new UIPathPanelFactory();
        private UISliderFactory m_SliderFactory = new UISliderFactory();
        private UITagFactory m_TagFactory = new UITagFactory();


        /// <summary>
        /// Read through the reference provider on every access rather than cached. Localized
        /// methods therefore use whichever system the provider holds at call time, and they require
        /// m_ReferenceProvider to be assigned.
        /// </summary>
        private ILocalizationSystem LocalizationSystem { get { return m_ReferenceProvider.LocalizationSystem; } }


        /// <summary>
        /// A width or height of zero is forwarded unchanged; what zero means is decided by the
        /// utility factory.
        /// </summary>
        public VisualElement CreateSpaceHorizontal(VisualElement parent, float width = 0) { return m_UtilityFactory.CreateSpaceHorizontal(parent, width); }
        public VisualElement CreateSpaceVertical(VisualElement parent, float height = 0) { return m_UtilityFactory.CreateSpaceVertical(parent, height); }
        public VisualElement CreateSeperatorHorizontal(VisualElement parent) { return m_UtilityFactory.CreateSeperatorHorizontal(parent); }
        public VisualElement CreateSeperatorVertical(VisualElement parent) { return m_UtilityFactory.CreateSeperatorVertical(parent); }



        /// <summary>
        /// Styles, name, the animation flag and the optional blocking-layer callback are forwarded
        /// unchanged; a null callback is passed on as null.
        /// </summary>
        public VisualElement CreateWindow(VisualElement parent, WindowStyles styles = WindowStyles.None, string name = "", bool isAnimated = true, Action blockingLayerClickedCallback = null)
        {
            return m_WindowFactory.CreateWindow(parent, styles, name, isAnimated, blockingLayerClickedCallback);
        }



        public VisualElement CreateContainer(VisualElement parent, ContainerStyles styles = ContainerStyles.None, string name = "", string tooltip = "")
        {
            return m_ContainerFactory.CreateContainer(parent, styles, name, tooltip);
        }



        public ScrollView CreateScrollView(VisualElement parent, ScrollViewMode scrollViewMode, ScrollViewStyles style = ScrollViewStyles.Thin, string name = "", string tooltip = "")
        {
            return m_ScrollViewFactory.CreateScrollView(parent, scrollViewMode, style, name, tooltip);
        }




        #region Labels



        public Label CreateLabel(VisualElement parent, string text, LabelStyles styles = LabelStyles.Normal, string name = "", string tooltip = "")
        {
            return m_LabelFactory.CreateLabel(parent, text, styles, name, tooltip);
        }
        /// <summary>
        /// Differs from CreateLabel only in passing labelKey through Localize first; name and
        /// tooltip are not localized. For example, CreateLabelLocalized(p, key) builds the same
        /// label as CreateLabel(p, Localize(key)).
        /// </summary>
        public Label CreateLabelLocalized(VisualElement parent, string labelKey, LabelStyles styles = LabelStyles.Normal, string name = "", string tooltip = "")
        {
            return m_LabelFactory.CreateLabel(parent, LocalizationSystem.Localize(labelKey), styles, name, tooltip);
        }


        #endregion




        #region Buttons

        public Button CreateButton(VisualElement parent, string labelText, ButtonStyles styles = ButtonStyles.None, string name = "", string tooltip = "", Texture2D iconTexture = null, Sprite iconSprite = null, string subCaption = "")
        {
            return m_ButtonFactory.CreateButton(parent, labelText, styles, name, tooltip, iconTexture, iconSprite, subCaption);
        }
        /// <summary>
        /// Unlike the other localized methods, this one also passes the sub-caption through
        /// Localize, even when it is left at its default. The label key and the sub-caption are
        /// localized independently.
        /// </summary>
        public Button CreateButtonLocalized(VisualElement parent, string labelKey, ButtonStyles styles = ButtonStyles.None, string name = "", string tooltip = "", Texture2D iconTexture = null, Sprite iconSprite = null, string subCaption = "")
        {
            return m_ButtonFactory.CreateButton(parent, LocalizationSystem.Localize(labelKey), styles, name, tooltip, iconTexture, iconSprite, LocalizationSystem.Localize(subCaption));
        }



        #endregion




        #region Toggles


        public Toggle CreateToggle(VisualElement parent, string labelText, bool startValue, ToggleStyles styles = ToggleStyles.Standard, string name = "", string tooltip = "")
        {
            return m_ToggleFactory.CreateToggle(parent, labelText, startValue, styles, name, tooltip);
        }
        public Toggle CreateToggleLocalized(VisualElement parent, string labelKey, bool startValue, ToggleStyles styles = ToggleStyles.Standard, string name = "", string tooltip = "")
        {
            return m_ToggleFactory.CreateToggle(parent, LocalizationSystem.Localize(labelKey), startValue, styles, name, tooltip);
        }



        #endregion




        #region TextFields

        public TextField CreateTextField(VisualElement parent, string labelText, TextFieldStyles styles = TextFieldStyles.Standard, string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateTextField(parent, labelText, styles, name, tooltip);
        }
        public TextField CreateTextFieldLocalized(VisualElement parent, string labelKey, TextFieldStyles styles = TextFieldStyles.Standard, string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateTextField(parent, LocalizationSystem.Localize(labelKey), styles, name, tooltip);
        }
        /// <summary>
        /// Integer fields take no style parameter; only the label, name and tooltip reach the
        /// text-field factory.
        /// </summary>
        public IntegerField CreateIntegerField(VisualElement parent, string labelText, string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateIntegerField(parent, labelText, name, tooltip);
        }
        public IntegerField CreateIntegerFieldLocalized(VisualElement parent, string labelKey, string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateIntegerField(parent, LocalizationSystem.Localize(labelKey), name, tooltip);
        }
        /// <summary>
        /// Inspector variants also hand the shared label factory to the text-field factory, so the
        /// field's label is built by the same instance as every other label.
        /// </summary>
        public TextField CreateInspectorTextField(VisualElement parent, string labelText, string startValue, Action<string, string> valueChanged = null, string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateInspectorTextField(parent, m_LabelFactory, labelText, startValue, valueChanged, name, tooltip);
        }
        public TextField CreateInspectorFieldLocalized(VisualElement parent, string labelKey, string startValue, Action<string, string> valueChanged = null, string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateInspectorTextField(parent, m_LabelFactory, LocalizationSystem.Localize(labelKey), startValue, valueChanged, name, tooltip);
        }
        /// <summary>
        /// Float fields also need the reference provider and the signal-connector factory so an
        /// optional SignalConnector can be wired to the field. A null connector is forwarded
        /// unchanged.
        /// </summary>
        public FloatField CreateInspectorFloatField(VisualElement parent, string labelText, float startValue, Action<float, float> valueChanged = null, string unit = "", string name = "", string tooltip = "", SignalConnector signalConnector = null)
        {
            return m_TextFieldFactory.CreateInspectorFloatField(m_ReferenceProvider, m_SignalConnectorFactory, parent, m_LabelFactory, labelText, startValue, valueChanged, unit, name, tooltip, signalConnector);
        }
        public FloatField CreateInspectorFloatFieldLocalized(VisualElement parent, string labelKey, float startValue, Action<float, float> valueChanged = null, string unit = "", string name = "", string tooltip = "", SignalConnector signalConnector = null)
        {
            return m_TextFieldFactory.CreateInspectorFloatField(m_ReferenceProvider, m_SignalConnectorFactory, parent, m_LabelFactory, LocalizationSystem.Localize(labelKey), startValue, valueChanged, unit, name, tooltip, signalConnector);
        }
        /// <summary>
        /// Unlike the float variant, integer and Vector3 inspector fields receive no reference
        /// provider or signal connector, only the label factory and the unit text.
        /// </summary>
        public IntegerField CreateInspectorIntegerField(VisualElement parent, string labelText, int startValue, Action<int, int> valueChanged = null, string unit = "", string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateInspectorIntegerField(parent, m_LabelFactory, labelText, startValue, valueChanged, unit, name, tooltip);
        }
        public IntegerField CreateInspectorIntegerFieldLocalized(VisualElement parent, string labelKey, int startValue, Action<int, int> valueChanged = null, string unit = "", string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateInspectorIntegerField(parent, m_LabelFactory, LocalizationSystem.Localize(labelKey), startValue, valueChanged, unit, name, tooltip);
        }
        public Vector3Field CreateInspectorVector3Field(VisualElement parent, string labelText, Vector3 startValue, Action<Vector3, Vector3> valueChanged = null, string unit = "", string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateInspectorVector3Field(parent, m_LabelFactory, labelText, startValue, valueChanged, unit, name, tooltip);
        }
        public Vector3Field CreateInspectorVector3FieldLocalized(VisualElement parent, string labelKey, Vector3 startValue, Action<Vector3, Vector3> valueChanged = null, string unit = "", string name = "", string tooltip = "")
        {
            return m_TextFieldFactory.CreateInspectorVector3Field(parent, m_LabelFactory, LocalizationSystem.Localize(labelKey), startValue, valueChanged, unit, name, tooltip);
        }



        #endregion




        #region DropdownField

        public DropdownField CreateDropdownField(VisualElement parent, string labelText, List<string> entries, int startIndex, DropdownStyles styles = DropdownStyles.Normal, LabelStyles labelStyles = LabelStyles.Normal, string name = "", string tooltip = "")
        {
            return m_DropdownFactory.CreateDropdownField(parent, labelText, entries, startIndex, styles, labelStyles, name, tooltip);
        }
        public DropdownField CreateDropdownFieldLocalized(VisualElement parent, string labelKey, List<string> entries, int startIndex, DropdownStyles styles = DropdownStyles.Normal, LabelStyles labelStyles = LabelStyles.Normal, string name = "", string tooltip = "")
        {
            return m_DropdownFactory.CreateDropdownField(parent, LocalizationSystem.Localize(labelKey), entries, startIndex, styles, labelStyles, name, tooltip);
        }
        /// <summary>
        /// Follows the same path as CreateDropdownField, but the style is fixed to
        /// InspectorDropdown and the label style to InspectorDesc, so callers cannot restyle
        /// inspector dropdowns.
        /// </summary>
        public DropdownField CreateInspectorDropdownField(VisualElement parent, string labelText, List<string> entries, int startIndex, string name = "", string tooltip = "")
        {
            return m_DropdownFactory.CreateDropdownField(parent, labelText, entries, startIndex, DropdownStyles.InspectorDropdown, LabelStyles.InspectorDesc, name, tooltip);
        }
        /// <summary>
        /// Overload returning the plugin-facing wrapper instead of a raw DropdownField.
        /// </summary>
        public IUIDropdownField CreateDropdownField(VisualElement parent, Action selectedCallback = null, DropdownStyles styles = DropdownStyles.Normal, bool isDropup = false, UIDocument document = null)
        {
            // Unlike the list-based overloads, this one takes no entries or label. It receives the
            // reference provider and forwards isDropup and the optional UIDocument unchanged.
            return m_DropdownFactory.CreateDropdownField(m_ReferenceProvider, parent, selectedCallback, styles, isDropup, document);
        }
        /// <summary>
        /// The none-entry flag and its label are forwarded unchanged, so whether a none option
        /// appears is decided by the dropdown factory from createNoneEntry.
        /// </summary>
        public IUIAssetSelectionDropdownField CreateAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId = default, Action<Asset> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "")
        {
            return m_DropdownFactory.CreateAssetSelectionDropdownField(parent, assetType, label, selectedAssetId, onSelectedCallback, createNoneEntry, noneEntryLabel);
        }
        /// <summary>
        /// Identical argument list to CreateAssetSelectionDropdownField; only the dropdown factory
        /// method called differs.
        /// </summary>
        public IUIAssetSelectionDropdownField CreateInspectorAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId = default, Action<Asset> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "")
        {
            return m_DropdownFactory.CreateInspectorAssetSelectionDropdownField(parent, assetType, label, selectedAssetId, onSelectedCallback, createNoneEntry, noneEntryLabel);
        }
        /// <summary>
        /// filterDataType defaults to null, because default of Type is null. It is forwarded
        /// together with the selection callback and the none-entry options.
        /// </summary>
        public IUIObjectSelectionDropdownField CreateObjectSelectionDropdownField(VisualElement parent, string label, Guid selectedObjectId = default, Type filterDataType = default, Action<ObjectIdentifierData> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "")
        {
            return m_DropdownFactory.CreateObjectSelectionDropdownField(parent, label, selectedObjectId, filterDataType, onSelectedCallback, createNoneEntry, noneEntryLabel);
        }



        #endregion




        #region DropdownMenu


        /// <summary>
        /// The menu's button is built by the shared button factory passed in. It uses
        /// ButtonStyles.DropdownMenu unless the caller chooses another style.
        /// </summary>
        public IUIDropdownMenu CreateDropdownMenu(VisualElement parent, string labelText, ButtonStyles buttonStyle = ButtonStyles.DropdownMenu, string name = "", string tooltip = "")
        {
            return m_DropdownMenuFactory.CreateDropdownMenu(m_ButtonFactory, parent, labelText, buttonStyle, name, tooltip);
        }
        public IUIDropdownMenu CreateDropdownMenuLocalized(VisualElement parent, string labelKey, ButtonStyles buttonStyle = ButtonStyles.DropdownMenu, string name = "", string tooltip = "")
        {
            return m_DropdownMenuFactory.CreateDropdownMenu(m_ButtonFactory, parent, LocalizationSystem.Localize(labelKey), buttonStyle, name, tooltip);
        }
        /// <summary>
        /// Wraps an existing button instead of creating one, so no parent, label or style is
        /// involved.
        /// </summary>
        public IUIDropdownMenu CreateDropdownMenu(Button button)
        {
            return m_DropdownMenuFactory.CreateDropdownMenu(button);
        }



        #endregion




        #region ContextMenu



        /// <summary>
        /// Takes a root element rather than a parent, and forwards nothing else.
        /// </summary>
        public IUIContextMenu CreateContextMenu(VisualElement root)
        {
            return m_ContextMenuFactory.CreateContextMenu(root);
        }



        #endregion




        #region Table

        /// <summary>
        /// Labels and widths are forwarded as separate arrays, together with the table, label and
        /// entry styles and the selectability mode.
        /// </summary>
        public IUITable CreateTable(VisualElement parent, string[] labels, int[] widths, TableStyles style = TableStyles.Normal, TableLabelStyles labelStyle = TableLabelStyles.Normal, TableEntryStyles entryStyle = TableEntryStyles.None, string name = "", IUITable.Selectability selectability = IUITable.Selectability.NonSelectable)
        {
            return m_TableFactory.CreateTable(parent, labels, widths, style, labelStyle, entryStyle, name, selectability);
        }
        /// <summary>
        /// Generic over the row item type T. Here the reference provider comes from the caller
        /// rather than from m_ReferenceProvider. addFileToTableFunc is forwarded for the table
        /// factory to call with an item and a target table.
        /// </summary>
        public Worldbuilder.UI.IUITableDragAndDropManipulator CreateTableDragAndDropManipulator<T>(IReferenceProvider referenceProvider, VisualElement visualTarget, VisualElement parent, List<IUITable> allTables, IUITable draggedFromTable, Func<T, IUITable, VisualElement> addFileToTableFunc) where T : class
        {
            return m_TableFactory.CreateTableDragAndDropManipulator<T>(referenceProvider, visualTarget, parent, allTables, draggedFromTable, addFileToTableFunc);
        }


        #endregion




        #region Selection



        public IUISelection CreateSelection(VisualElement parent, ScrollViewMode scrollViewMode = ScrollViewMode.Vertical, ScrollViewStyles scrollViewStyle = ScrollViewStyles.Thin, string name = "")
        {
            // Hands the shared scroll-view factory, together with the mode and style, to the
            // selection factory that builds the list.
            return m_SelectionFactory.CreateSelectionList(parent, m_ScrollViewFactory, scrollViewMode, scrollViewStyle, name);
        }

        public IUISelection CreateTabSelection(VisualElement parent, bool isMultiSelection = false, string name = "")
        {
            return m_SelectionFactory.CreateTabSelection(parent, isMultiSelection, name);
        }

        public IUISelection CreateInspectorTabSelection(VisualElement parent, bool isMultiSelection = false, string name = "", SignalConnector signalConnector = null)
        {
            // Differs from CreateTabSelection in that it also passes the reference provider, the
            // signal-connector factory and an optional SignalConnector.
            return m_SelectionFactory.CreateInspectorTabSelection(m_ReferenceProvider, m_SignalConnectorFactory, parent, isMultiSelection, name, signalConnector);
        }



        public IUISelectionEntry CreateSelectionEntry(VisualElement parent, Texture2D texture, bool isSelected, ButtonStyles styles = ButtonStyles.None, string name = "", string selectedLabelText = "", IUISelectionGroup selectionGroup = null, bool selfDeselectionEnabled = true, string subCaption = "")
        {
            // Entries are assembled from the shared container, utility and button factories.
            // selectionGroup may be null, and selfDeselectionEnabled defaults to true.
            return m_SelectionEntryFactory.CreateSelectionEntry(m_ContainerFactory, m_UtilityFactory, m_ButtonFactory, parent, texture, isSelected, styles, name, selectedLabelText, selectionGroup, selfDeselectionEnabled, subCaption);
        }
        public IUISelectionGroup CreateSelectionGroup(bool isSelectionRequired = true)
        {
            // Groups are created without any element; an entry joins a group when the group is
            // passed to CreateSelectionEntry.
            return m_SelectionEntryFactory.CreateSelectionGroup(isSelectionRequired);
        }



        #endregion




        #region SetPath

        public VisualElement CreateSetApplicationPathGUI(VisualElement parent, string label, string buttonLabel, ISettingsSystem settingsSystem, string parameterKey, TextFieldStyles textFieldStyles = TextFieldStyles.Standard, string name = "")
        {
            // Composed from the container, text-field and button factories. settingsSystem and
            // parameterKey are forwarded for the path factory to use.
            return m_SetPathGUIFactory.CreateSetApplicationPathGUI(parent, label, buttonLabel, settingsSystem, parameterKey, m_ContainerFactory, m_TextFieldFactory, m_ButtonFactory, textFieldStyles, name);
        }
        public VisualElement CreateSetPathGUI(VisualElement parent, string label, string extentionLabel, string[] extentions, out TextField textField, TextFieldStyles textFieldStyle = TextFieldStyles.Standard, string name = "", string buttonLabel = "...")
        {
            // textField is an out parameter set by the path factory, so the caller gets the
            // created text field as well as the returned container.
            return m_SetPathGUIFactory.CreateSetPathGUI(parent, label, m_ContainerFactory, m_TextFieldFactory, m_ButtonFactory, extentionLabel, extentions, out textField, textFieldStyle, name, buttonLabel);
        }
        public IUIPathsElement CreateSetPathsGUI(VisualElement parent, string label, string extentionLabel, string[] extentions, bool multiplePaths = true, TextFieldStyles textFieldStyle = TextFieldStyles.Standard, string name = "", string buttonLabel = "...")
        {
            // multiplePaths defaults to true and is forwarded together with the extension filter,
            // style and button label.
            return m_SetPathGUIFactory.CreateSetPathsGUI(parent, label, m_ContainerFactory, m_TextFieldFactory, m_ButtonFactory, multiplePaths, extentionLabel, extentions, textFieldStyle, name, buttonLabel);
        }



        #endregion




        #region MenuPage


        public IUIMenuPage CreateMenuPage(VisualElement parent, string title)
        {
            // Passes this factory and the localization system, so the page can create further
            // elements and localize through the same instances. In the localized variant only the
            // title is localized.
            return m_MenuPageFactory.CreateMenuPage(this, LocalizationSystem, parent, title);
        }
        public IUIMenuPage CreateMenuPageLocalized(VisualElement parent, string titleKey)
        {
            return m_MenuPageFactory.CreateMenuPage(this, LocalizationSystem, parent, LocalizationSystem.Localize(titleKey));
        }


        #endregion




        #region SearchField


        public IUISearchField CreateSearchField(VisualElement parent, string tooltip = "")
        {
            // Only a tooltip is configurable; the container factory is handed over for the search
            // field's layout.
            return m_SearchFieldFactory.CreateSearchField(m_ContainerFactory, parent, tooltip);
        }



        #endregion




        #region ColorPicker & ColorField


        public IUIColorPicker CreateColorPicker(VisualElement parent, IUIColorField colorField = null, Action<Color> callback = null)
        {
            // The callback is forwarded together with the reference provider and the window,
            // button, slider, text-field and selection factories.
            return m_ColorPickerFactory.CreateColorPicker(m_ReferenceProvider, m_WindowFactory, m_ButtonFactory, m_SliderFactory, m_TextFieldFactory, m_SelectionFactory, parent, callback);
        }

        public IUIColorField CreateColorField(VisualElement parent, Color color, Action<Color> callback = null, string label = "")
        {
            // FindAnyObjectByType searches the loaded objects on every call and returns null when
            // no controller exists. The result, null or not, is passed to the color field
            // unchanged. When several controllers exist, which one is returned is not guaranteed.
            UIColorPickerController colorPickerController = Object.FindAnyObjectByType<UIColorPickerController>();
            return m_ColorPickerFactory.CreateColorField(color, parent, colorPickerController, m_LabelFactory, LabelStyles.Normal, callback, label);
        }

        public IUIColorField CreateInspectorColorField(VisualElement parent, Color color, Action<Color> callback = null, string label = "")
        {
            // Same lookup as CreateColorField. The inspector variant differs only in calling the
            // inspector builder with LabelStyles.InspectorDesc.
            UIColorPickerController colorPickerController = Object.FindAnyObjectByType<UIColorPickerController>();
            return m_ColorPickerFactory.CreateInspectorColorField(color, parent, colorPickerController, m_LabelFactory, LabelStyles.InspectorDesc, callback, label);
        }



        #endregion




        #region PathPanel


        public void OpenFolderPathPanel(string title, string directory, Action<string> onPathSelected)
        {
            // Returns nothing; onPathSelected is handed on for the panel factory to invoke.
            m_PathPanelFactory.OpenFolderPathPanel(title, directory, onPathSelected);
        }


        #endregion




        #region Slider
        public Slider CreateInspectorSlider(VisualElement parent, float start, float end, bool showInputField = false, string unit = "", SignalConnector signalConnector = null)
        {
            // start and end are forwarded as the slider range. Like inspector float fields, this
            // slider receives the reference provider, the signal-connector factory and an optional
            // connector.
            return m_SliderFactory.CreateInspectorSlider(m_ReferenceProvider, m_SignalConnectorFactory, parent, start, end, showInputField, unit, signalConnector);
        }
        public IUIVector3Slider CreateInspectorVector3Slider(VisualElement parent, float start, float end, bool showInputField = false, string unit = "", SignalConnector[] signalConnectors = null)
        {
            // Takes an array of signal connectors, which is forwarded unchanged, plus the label
            // factory.
            return m_SliderFactory.CreateInspectorVector3Slider(m_ReferenceProvider, m_LabelFactory, m_SignalConnectorFactory, parent, start, end, showInputField, unit, signalConnectors);
        }
        public Slider CreateSlider(VisualElement parent, string label, float start, float end, bool showInputField, SliderStyles styles = SliderStyles.Default, string unit = "")
        {
            // A plain slider with no reference provider or signal connector; showInputField has no
            // default in this overload.
            return m_SliderFactory.CreateSlider(parent, label, start, end, showInputField, styles, unit);
        }

        #endregion



        #region Signal Connector


        public IUISignalConnector CreateSignalConnector(VisualElement parent, SignalConnector signalConnector)
        {
            // Both signal-connector variants pass the reference provider; the inspector variant
            // also gets the label factory and the label text.
            return m_SignalConnectorFactory.CreateSignalConnector(m_ReferenceProvider, parent, signalConnector);
        }
        public IUISignalConnector CreateInspectorSignalConnector(VisualElement parent, SignalConnector signalConnector, string label)
        {
            return m_SignalConnectorFactory.CreateInspectorSignalConnector(m_ReferenceProvider, m_LabelFactory, parent, signalConnector, label);
        }


        #endregion


        #region Hierarchy TreeView

        /// <summary>
        /// addManipulator, when given, builds a manipulator for each row from the row's object.
        /// </summary>
        public IUIHierarchyTreeView CreateHierarchyTreeView(VisualElement parent, SelectionType selectionType, Func<ObjectIdentifierData, IManipulator> addManipulator, bool isReorderable = false)
        {
            // Passes this factory to the tree factory together with the optional per-row
            // manipulator builder.
            return m_HierachyTreeViewFactory.CreateHierarchyTreeView(this, parent, selectionType, addManipulator, isReorderable);
        }
        public IUIHierarchyTreeView CreateHierarchyTreeView(VisualElement parent, SelectionType selectionType, bool isReorderable)
        {
            // Equivalent to the other overload with addManipulator set to null, so rows receive no
            // manipulator.
            return m_HierachyTreeViewFactory.CreateHierarchyTreeView(this, parent, selectionType, null, isReorderable);
        }

        #endregion


        #region Tag

        public IUITagSection CreateTagSection(VisualElement parent, HashSet<string> tags)
        {
            // Tag sections and single tags are all built with the reference provider and the
            // shared button factory.
            return m_TagFactory.CreateTagSection(m_ReferenceProvider, m_ButtonFactory, parent, tags);
        }


        public IUITagSection CreateInspectorTagSection(VisualElement parent, HashSet<string> tags)
        {
            return m_TagFactory.CreateInspectorTagSection(m_ReferenceProvider, m_ButtonFactory, parent, tags);
        }

        public IUITag CreateTag(VisualElement parent, string tag)
        {
            return m_TagFactory.CreateTag(m_ReferenceProvider, m_ButtonFactory, parent, tag);
        }

        #endregion
    }
}
