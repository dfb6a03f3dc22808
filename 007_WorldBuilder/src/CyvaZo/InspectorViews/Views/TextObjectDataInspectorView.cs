/*
 * Builds the inspector controls for a text object in this order: background toggle and colour,
 * text source, font style toggles, size, colour, horizontal and vertical alignment, and the four
 * margins. Each control writes straight to the TextObjectData through its Change or Set methods.
 * Picking a different text source clears the window and calls CreateInspectorEntries again, so
 * only the section for the current mode is built. In asset mode, choosing a text asset loads it if
 * needed, then OnSelectAsset fills the key dropdown, and a key choice reaches the instance through
 * OnValueChanged. The fields hold the controls and instance from the most recent build.
 */
using System;
using System.Collections.Generic;
using Daltavio.Processes;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Components.Inspectors;
using WorldBuilder.Core.Processes;
using WorldBuilder.Data;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

namespace CyvaZo.InspectorViews.Views
{
    public class TextObjectDataInspectorView : ScreenDataInspectorView
    {
        public override Type TypeOfDataComponent
        {
            get => typeof(TextObjectData);
        }

        /// <summary>
        /// Replaced on every build. Read later by the control callbacks, OnAssetLoaded,
        /// OnSelectAsset and OnValueChanged.
        /// </summary>
        private TextObjectData m_TextObjectDataInstance = null;
        /// <summary>
        /// Created empty in asset mode. OnSelectAsset fills it once an asset's text data is
        /// available.
        /// </summary>
        private DropdownField m_KeyDropdownField = null;
        private IUIAssetSelectionDropdownField m_SelectionDropdownField = null;
        /// <summary>
        /// Holds the asset dropdown's index as it was at the most recent asset selection.
        /// </summary>
        private int m_AssetIndex = 0;
        
        public TextObjectDataInspectorView(Texture2D icon) : base(icon)
        {

        }

        protected override void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, ScreenData instance)
        {
            // The base class adds the shared screen entries first, so the text entries appear
            // below them.
            base.CreateInspectorEntries(window, referenceProvider, elementFactory, instance);

            m_TextObjectDataInstance = (TextObjectData)instance;

            // Background
            {
                elementFactory.CreateLabel(window, "Background", LabelStyles.BackViewIndex1);

                IUISelection selectBackground = elementFactory.CreateInspectorTabSelection(
                    window, false, "", null);
                selectBackground.Add(
                    "On", 
                    () => m_TextObjectDataInstance.ChangeBackgroundVisibility(true));
                selectBackground.Add(
                    "Off", 
                    () => m_TextObjectDataInstance.ChangeBackgroundVisibility(false));
                // Index 0 is On and 1 is Off, following the Add order. NoNotify keeps this initial
                // sync from calling ChangeBackgroundVisibility.
                selectBackground.SelectNoNotify(m_TextObjectDataInstance.BackgroundEnable ? 0 : 1);

                elementFactory.CreateInspectorColorField(
                    window, m_TextObjectDataInstance.BackgroundColor, m_TextObjectDataInstance.ChangeBackgroundColor, 
                    "Background Color");
            }

            // Text Source
            {

                elementFactory.CreateLabel(window, "Text Source", LabelStyles.BackViewIndex1);
                VisualElement textSourceContainer = elementFactory.CreateContainer(window);
                VisualElement textContainer = elementFactory.CreateContainer(textSourceContainer);
                VisualElement textAssetContainer = elementFactory.CreateContainer(textSourceContainer);
                IUISelection selection = elementFactory.CreateInspectorTabSelection(textSourceContainer, false, "", null);
                // Changing the source mode rebuilds the whole inspector, base entries included,
                // because each build fills only one of the two source sections.
                selection.Add("Input", () =>
                {
                    textContainer.visible = true;
                    textContainer.SetEnabled(true);
                    textAssetContainer.visible = false;
                    textAssetContainer.SetEnabled(false);

                    m_TextObjectDataInstance.SetUseAsset(false);
                    window.Clear();
                    CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
                });
                selection.Add("Asset", () =>
                {
                    textContainer.visible = false;
                    textContainer.SetEnabled(false);
                    textAssetContainer.visible = true;
                    textAssetContainer.SetEnabled(true);

                    m_TextObjectDataInstance.SetUseAsset(true);
                    window.Clear();
                    CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
                });

                // BringToFront moves an element to the end of its parent. Children start as text,
                // asset, selection. After these two calls the order is selection, text, asset,
                // which puts the tab selection above both sections.
                textContainer.BringToFront();
                textAssetContainer.BringToFront();

                // Only the section for the current mode gets controls, so the other container
                // stays empty.
                if (!m_TextObjectDataInstance.UseTextAsset)
                {
                    var textField = elementFactory.CreateInspectorTextField(textContainer, "Text Input", string.IsNullOrEmpty(m_TextObjectDataInstance.Text) ? "" : m_TextObjectDataInstance.Text,
                        (x, y) => { m_TextObjectDataInstance.ChangeText(y); }
                    );
                    textField.multiline = true;
                    textField.style.minHeight = 70;
                }
                else
                {
                    // A missing id becomes the default Guid, which the later check treats as no
                    // asset. A non-empty string that is not a valid Guid makes Guid.Parse throw a
                    // FormatException.
                    Guid selectedAssetId = string.IsNullOrEmpty(m_TextObjectDataInstance.TextAssetGuid)
                        ? new Guid()
                        : Guid.Parse(m_TextObjectDataInstance.TextAssetGuid);
                    
                    m_SelectionDropdownField = elementFactory.CreateInspectorAssetSelectionDropdownField(
                        textAssetContainer, AssetTypes.TextFiles, "Text Asset", new Guid(), (asset) =>
                        {
                            // Runs when an asset is picked. A loaded asset fills the key list
                            // right away. Otherwise OnAssetLoaded is subscribed and loading
                            // starts, and that handler finishes the job once the load completes.
                            m_AssetIndex = m_SelectionDropdownField.GetIndex();
                            if (asset.IsLoaded)
                            {
                                m_TextObjectDataInstance.SetAsset(asset.MetaData.Id);
                                OnSelectAsset();
                            }
                            else
                            {
                                asset.OnAssetLoaded += OnAssetLoaded;
                                asset.Load();
                            }
                        });

                    List<WorldBuilder.AssetManagment.Asset> textAssets = 
                        WorldBuilder.AssetManagment.AssetDatabase.Instance.Search(new List<AssetTypes>() { AssetTypes.TextFiles });
                    
                    // Finds the stored asset among all text-file assets. For example, with assets
                    // A, B, C and B stored, the index is 1. When nothing is stored or the id is
                    // not found, the index falls back to 0.
                    int startIndex = textAssets.FindIndex(x => x.MetaData.Id == selectedAssetId);
                    if (startIndex < 0)
                    {
                        startIndex = 0;
                    }
                    
                    // Starts with no choices. The key list depends on the chosen asset's text
                    // data.
                    m_KeyDropdownField = elementFactory.CreateInspectorDropdownField(
                        textAssetContainer, "Key", new List<string>(), 0, "", "");

                    // Registered before the asset selection is triggered below. A value change
                    // made when OnSelectAsset sets the index can therefore reach SetAssetText.
                    m_KeyDropdownField.RegisterValueChangedCallback(OnValueChanged);
                    
                    // Applies the stored asset to the instance again before the dropdown selection
                    // runs.
                    if (selectedAssetId != new Guid())
                    {
                        m_TextObjectDataInstance.SetAsset(selectedAssetId);
                    }
                    
                    // Cleared first, so that SetValue changes the value and the selection callback runs
                    // even when the start index is the one the dropdown already shows.
                    m_SelectionDropdownField.DropdownField.SetValueWithoutNotify(null);
                    // SetValue with notification triggers the selection callback above, which
                    // loads the asset if needed and fills the key dropdown.
                    m_SelectionDropdownField.SetValue(startIndex);
                }
                
                // Index 0 is Input and 1 is Asset. NoNotify matters here: those callbacks clear
                // and rebuild the window, which would loop if this call fired them.
                selection.SelectNoNotify(m_TextObjectDataInstance.UseTextAsset ? 1 : 0);
            }
            
            // Text Style
            {
                elementFactory.CreateLabel(window, 
                    "Font Style",
                    LabelStyles.BackViewIndex1);
                var container = elementFactory.CreateContainer(window, ContainerStyles.BackgroundIndented);

                IUISelection selection = elementFactory.CreateInspectorTabSelection(container, true, "", null);
                {

                    Texture2D boldIcon = referenceProvider.IconProvider.GetIconByName("Bold");
                    // Each style toggle takes two callbacks. The first switches the style on and
                    // the second switches it off.
                    selection.Add("", boldIcon,
                        () => m_TextObjectDataInstance.ChangeTextFontStyleBold(true),
                        () => m_TextObjectDataInstance.ChangeTextFontStyleBold(false)
                    );
                    
                    Texture2D italicIcon = referenceProvider.IconProvider.GetIconByName("Italic");
                    selection.Add("", italicIcon,
                        () => m_TextObjectDataInstance.ChangeTextFontStyleItalic(true),
                        () => m_TextObjectDataInstance.ChangeTextFontStyleItalic(false)
                        );
                    
                    Texture2D underlineIcon = referenceProvider.IconProvider.GetIconByName("Underline");
                    selection.Add("", underlineIcon,
                        () => m_TextObjectDataInstance.ChangeTextFontStyleUnderline(true),
                        () => m_TextObjectDataInstance.ChangeTextFontStyleUnderline(false)
                        );
                    
                    Texture2D strikethroughIcon = referenceProvider.IconProvider.GetIconByName("Strikethrought");
                    selection.Add("", strikethroughIcon,
                        () => m_TextObjectDataInstance.ChangeTextFontStyleStrikethrough(true),
                        () => m_TextObjectDataInstance.ChangeTextFontStyleStrikethrough(false)
                        );

                    // Each check is separate, so several styles can show as active at once.
                    // Indices follow the Add order: 0 bold, 1 italic, 2 underline, 3
                    // strikethrough.
                    if(m_TextObjectDataInstance.Bold) 
                        selection.SelectNoNotify(0);
                    
                    if(m_TextObjectDataInstance.Italic) 
                        selection.SelectNoNotify(1);

                    if(m_TextObjectDataInstance.Underline) 
                        selection.SelectNoNotify(2);

                    if(m_TextObjectDataInstance.Strikethrough) 
                        selection.SelectNoNotify(3);
                }

                elementFactory.CreateSpaceHorizontal(container, 0);
                elementFactory.CreateInspectorFloatField(
                    window, "Font Size", m_TextObjectDataInstance.FontSize, 
                    (oldValue, newValue) => m_TextObjectDataInstance.ChangeFontSize(newValue));

                elementFactory.CreateInspectorColorField(window, 
                    m_TextObjectDataInstance.TextColor, 
                    m_TextObjectDataInstance.ChangeTextColor, 
                    "Text Color");

                elementFactory.CreateLabel(window, 
                    "Horizontal Text Alignment", LabelStyles.BackViewIndex1);
                var horizontalContainer = elementFactory.CreateContainer(window, ContainerStyles.BackgroundIndented);

                IUISelection selectHorizontal = elementFactory.CreateInspectorTabSelection(
                    horizontalContainer, false, "", null);
                {

                    Texture2D alignLeft = referenceProvider.IconProvider.GetIconByName("AlignLeft");
                    selectHorizontal.Add("#ALIGN_LEFT", alignLeft,
                        () => m_TextObjectDataInstance.ChangeAlignmentHorizontal(HorizontalAlignmentOptions.Left));

                    Texture2D alignCenter = referenceProvider.IconProvider.GetIconByName("AlignCenter");
                    selectHorizontal.Add("#ALIGN_CENTER", alignCenter,
                        () => m_TextObjectDataInstance.ChangeAlignmentHorizontal(HorizontalAlignmentOptions.Center));

                    Texture2D alignRight = referenceProvider.IconProvider.GetIconByName("AlignRight");
                    selectHorizontal.Add("#ALIGN_RIGHT", alignRight,
                        () => m_TextObjectDataInstance.ChangeAlignmentHorizontal(HorizontalAlignmentOptions.Right));

                    Texture2D alignJustify = referenceProvider.IconProvider.GetIconByName("AlignJustify");
                    selectHorizontal.Add("#ALIGN_JUSTIFY", alignJustify,
                        () => m_TextObjectDataInstance.ChangeAlignmentHorizontal(HorizontalAlignmentOptions.Justified));
                    
                    Texture2D alignFlush = referenceProvider.IconProvider.GetIconByName("AlignFlush");
                    selectHorizontal.Add("#ALIGN_FLUSH", alignFlush,
                        () => m_TextObjectDataInstance.ChangeAlignmentHorizontal(HorizontalAlignmentOptions.Flush));

                    Texture2D alignGeometry = referenceProvider.IconProvider.GetIconByName("AlignGeometryCenter");
                    selectHorizontal.Add("#ALIGN_GEOMETRY_CENTER", alignGeometry,
                        () => m_TextObjectDataInstance.ChangeAlignmentHorizontal(HorizontalAlignmentOptions.Geometry));

                    // At most one alignment matches, and indices follow the Add order. For
                    // example, Justified selects 3 and Geometry selects 5.
                    if(m_TextObjectDataInstance.HorizontalAlignment == HorizontalAlignmentOptions.Left) 
                        selectHorizontal.SelectNoNotify(0);
                    
                    if(m_TextObjectDataInstance.HorizontalAlignment == HorizontalAlignmentOptions.Center) 
                        selectHorizontal.SelectNoNotify(1);
                    
                    if(m_TextObjectDataInstance.HorizontalAlignment == HorizontalAlignmentOptions.Right) 
                        selectHorizontal.SelectNoNotify(2);

                    if(m_TextObjectDataInstance.HorizontalAlignment == HorizontalAlignmentOptions.Justified) 
                        selectHorizontal.SelectNoNotify(3);
                    
                    if(m_TextObjectDataInstance.HorizontalAlignment == HorizontalAlignmentOptions.Flush) 
                        selectHorizontal.SelectNoNotify(4);

                    if(m_TextObjectDataInstance.HorizontalAlignment == HorizontalAlignmentOptions.Geometry) 
                        selectHorizontal.SelectNoNotify(5);
                }
                
                elementFactory.CreateSpaceHorizontal(horizontalContainer, 0);
                elementFactory.CreateLabel(
                    window, "Vertical Text Alignment", LabelStyles.BackViewIndex1);
                var verticalContainer = elementFactory.CreateContainer(window, ContainerStyles.BackgroundIndented);

                IUISelection selectVertical = elementFactory.CreateInspectorTabSelection(
                    verticalContainer, false, "", null);
                {
                    Texture2D alignTop = referenceProvider.IconProvider.GetIconByName("AlignTop");
                    selectVertical.Add("#ALIGN_TOP", alignTop,
                        () => m_TextObjectDataInstance.ChangeAlignmentVertical(VerticalAlignmentOptions.Top));

                    Texture2D alignMiddle = referenceProvider.IconProvider.GetIconByName("AlignMiddle");
                    selectVertical.Add("#ALIGN_MIDDLE", alignMiddle,
                        () => m_TextObjectDataInstance.ChangeAlignmentVertical(VerticalAlignmentOptions.Middle));

                    Texture2D alignBottom = referenceProvider.IconProvider.GetIconByName("AlignBottom");
                    selectVertical.Add("#ALIGN_BOTTOM", alignBottom,
                        () => m_TextObjectDataInstance.ChangeAlignmentVertical(VerticalAlignmentOptions.Bottom));
                    
                    // Indices follow the Add order: 0 top, 1 middle, 2 bottom.
                    if(m_TextObjectDataInstance.VerticalAlignment == VerticalAlignmentOptions.Top) 
                        selectVertical.SelectNoNotify(0);
                    
                    if(m_TextObjectDataInstance.VerticalAlignment == VerticalAlignmentOptions.Middle) 
                        selectVertical.SelectNoNotify(1);
                    
                    if(m_TextObjectDataInstance.VerticalAlignment == VerticalAlignmentOptions.Bottom) 
                        selectVertical.SelectNoNotify(2);
                }
                
                elementFactory.CreateSpaceHorizontal(verticalContainer, 0);

                // Margin components map as x left, y top, z right, w bottom. Each callback copies
                // the current Vector4, changes one component and writes the whole vector back, so
                // the other three edges keep their values.
                elementFactory.CreateInspectorFloatField(window, "Margin Left",
                    m_TextObjectDataInstance.Margin.x,
                    (oldValue, newValue) =>
                    {
                        Vector4 margin = m_TextObjectDataInstance.Margin;
                        margin.x = newValue;
                        m_TextObjectDataInstance.ChangeTextMargin(margin);
                    });

                elementFactory.CreateInspectorFloatField(window, "Margin Top",
                    m_TextObjectDataInstance.Margin.y,
                    (oldValue, newValue) =>
                    {
                        Vector4 margin = m_TextObjectDataInstance.Margin;
                        margin.y = newValue;
                        m_TextObjectDataInstance.ChangeTextMargin(margin);
                    });

                elementFactory.CreateInspectorFloatField(window, "Margin Right",
                    m_TextObjectDataInstance.Margin.z,
                    (oldValue, newValue) =>
                    {
                        Vector4 margin = m_TextObjectDataInstance.Margin;
                        margin.z = newValue;
                        m_TextObjectDataInstance.ChangeTextMargin(margin);
                    });

                elementFactory.CreateInspectorFloatField(window, "Margin Bottom",
                    m_TextObjectDataInstance.Margin.w,
                    (oldValue, newValue) =>
                    {
                        Vector4 margin = m_TextObjectDataInstance.Margin;
                        margin.w = newValue;
                        m_TextObjectDataInstance.ChangeTextMargin(margin);
                    });
            }
        }

        /// <summary>
        /// Runs once the asset has loaded. It stores the asset id, fills the key list and then
        /// unsubscribes, so each Load call triggers it only once.
        /// </summary>
        private void OnAssetLoaded(WorldBuilder.AssetManagment.Asset asset)
        {
            m_TextObjectDataInstance?.SetAsset(asset.MetaData.Id);
            OnSelectAsset();
            asset.OnAssetLoaded -= OnAssetLoaded;
        }

        private void OnSelectAsset()
        {
            // Reads the text data of the asset the instance now points to. This is why SetAsset
            // must run before this method.
            TextData loadedTextData = m_TextObjectDataInstance.TextData;
            var availableEntryNames = new List<string>();
            // Without text data the key dropdown is reset to an empty list.
            if (loadedTextData == null)
            {
                m_KeyDropdownField.choices = availableEntryNames;
                m_KeyDropdownField.index = 0;
                return;
            }

            // An asset with no entries offers a single choice, and the instance's text is set with
            // the key "key".
            if (loadedTextData.EntriesCount == 0)
            {
                availableEntryNames.Add("Plane Text");
                m_KeyDropdownField.choices = availableEntryNames;
                m_KeyDropdownField.index = 0;
                m_TextObjectDataInstance.SetAssetText("key");
                return;
            }
            
            foreach (var entry in loadedTextData.TextLibrary)
            {
                availableEntryNames.Add(entry.Key);
            }

            // Keeps the stored key if it exists. For example, with entries title and body, a
            // stored "body" gives 1, a stored "footer" gives -1 and falls back to 0, and an empty
            // key gives 0.
            int startIndex = string.IsNullOrEmpty(m_TextObjectDataInstance.TextKey)
                ? 0 
                : availableEntryNames.IndexOf(m_TextObjectDataInstance.TextKey);
            
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            
            m_KeyDropdownField.choices = availableEntryNames;
            m_KeyDropdownField.index = startIndex;
        }
        
        private void OnValueChanged(ChangeEvent<string> evt)
        {
            // The new value is the chosen entry name, which is passed on as the key of the text to
            // show.
            m_TextObjectDataInstance.SetAssetText(evt.newValue);
        }
    }
}
