/*
 * Shows a centered modal window with one button per importable asset type, and opens the import
 * panel for the type that is picked. The window lives under the element named HUD in the HUD root.
 * m_Window acts as an open flag: CreateWindow does nothing while it is set, and CloseWindow clears
 * it so the window can be shown again. Closing by the close button, the window callback or a type
 * button also removes the darkening blocking layer, found by name under the same parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Localization;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

namespace CyvaZo.AssetManagment
{
    public class UILocalAssetImportTypeSelectionWindow
    {
        public void CreateWindow(IReferenceProvider referenceProvider, AssetTypes[] importAssetTypes)
        {
            // Prevents a second copy from opening while one is shown.
            if (m_Window != null)
                return;

            IUIElementFactory elementFactory = referenceProvider.ElementFactory;

            m_Parent = referenceProvider.HUD_UIRoot.Q(PARENT_NAME);
            // Without a HUD element, nothing is built and m_Window stays null.
            if (m_Parent == null)
                return;
            m_Window = elementFactory.CreateWindow(m_Parent, WindowStyles.BlockingLayer | WindowStyles.Shadow | WindowStyles.HideCloseButton | WindowStyles.Centered, "LocalAssetImportTypeSelectionWindow", true, CloseWindow);

            CreateUpperArea(referenceProvider, elementFactory, m_Window);

            VisualElement buttonContainer = elementFactory.CreateContainer(m_Window, ContainerStyles.HorizontalDirection | ContainerStyles.Translucent);
            buttonContainer.style.flexWrap = Wrap.Wrap;

            CreateImportButtons(referenceProvider, elementFactory, buttonContainer, importAssetTypes);
        }

        private void CloseWindow()
        {
            if (m_Window != null && m_Parent != null)
            {
                RemoveBlockingLayer();

                m_Parent.Remove(m_Window);
            }
            // Cleared even when nothing was removed, so the next CreateWindow call can proceed.
            m_Window = null;
        }

        private void CreateUpperArea(IReferenceProvider referenceProvider, IUIElementFactory elementFactory, VisualElement window)
        {
            VisualElement upperArea = elementFactory.CreateContainer(window);
            upperArea.style.justifyContent = Justify.SpaceBetween;
            upperArea.style.marginLeft = 10.0f;

            elementFactory.CreateLabelLocalized(upperArea, "SELECT_ASSET_TYPE_WINDOW_HEADING");

            Button closeButton = elementFactory.CreateButton(upperArea, "", ButtonStyles.Small, "", "", 
                referenceProvider.IconProvider.GetIconByName("Close2"));

            closeButton.clicked += CloseWindow;
        }

        private void CreateImportButtons(IReferenceProvider referenceProvider, IUIElementFactory elementFactory, VisualElement parent, AssetTypes[] importAssetTypes)
        {
            for(int i = 0; i < importAssetTypes.Length; i++)
            {
                AssetTypes assetType = importAssetTypes[i];

                string subcaptionString = null;
                if (m_SubcaptionKeyByAssetType.ContainsKey(assetType))
                    subcaptionString = m_SubcaptionKeyByAssetType[assetType];

                ButtonStyles importButtonStyle = ButtonStyles.HalfHeight | ButtonStyles.None;

                // Buttons wrap in rows of six; every sixth button (i = 5, 11, ...) skips the right
                // margin so the row ends flush.
                if ((i + 1) % 6 != 0)
                    importButtonStyle |= ButtonStyles.MarginRight;

                // Bottom margin goes to buttons before the trailing partial row: with 8 types, 8 %
                // 6 = 2, so i 0 to 5 get it and i 6 and 7 do not; with six or fewer types, none
                // do.
                if (importAssetTypes.Length > 6 && i < importAssetTypes.Length - (importAssetTypes.Length % 6))
                    importButtonStyle |= ButtonStyles.MarginBottom;

                Button importButton = elementFactory.CreateButtonLocalized(parent, referenceProvider.AssetDataProvider.GetNameLocalizationKeyForAssetType(assetType),
                    importButtonStyle, "", "", referenceProvider.AssetDataProvider.GetIconByAssetType(assetType), null, subcaptionString);

                importButton.clicked += () => 
                {
                    // The layer is removed before the import panel opens. CloseWindow then calls
                    // RemoveBlockingLayer again, which does nothing if no element with that name
                    // remains.
                    RemoveBlockingLayer();
                    UILocalAssetImporter.OpenImportPanel(assetType);
                    CloseWindow();
                };
            }
        }

        /// <summary>
        /// Looks the layer up by name under m_Parent, so it relies on CreateWindow having set
        /// m_Parent first.
        /// </summary>
        private void RemoveBlockingLayer()
        {
            VisualElement blockingLayer = m_Parent.Q(BLOCKING_LAYER_NAME);

            if (blockingLayer != null)
                blockingLayer.RemoveFromHierarchy();
        }

        private VisualElement m_Window = null;
        private VisualElement m_Parent = null;

        private const string PARENT_NAME = "HUD";
        private const string BLOCKING_LAYER_NAME = "DarkenedBlockingLayer";

        /// <summary>
        /// Only Mov has a subcaption key; every other type passes a null subcaption to its button.
        /// </summary>
        private Dictionary<AssetTypes, string> m_SubcaptionKeyByAssetType = new Dictionary<AssetTypes, string>
        {
            { AssetTypes.Mov, "IMPORT_IMAGE_SEQUENCE_SUBCAPTION" }
        };
    }
}
