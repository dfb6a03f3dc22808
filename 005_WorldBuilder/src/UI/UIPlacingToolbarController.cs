using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core.Components;
using WorldBuilder.Editor;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The location view's placing toolbar: one button per placing slot of the placing manager,
    /// and beside each dynamic slot a menu of the assets it can take. A click on a slot that holds
    /// an asset makes it the active slot; the next click into the workspace places the asset at
    /// the point under the cursor, or applies it to the object there, and "Onto selection" puts
    /// it onto the selected objects.
    /// </summary>
    public class UIPlacingToolbarController : MonoBehaviour
    {
        [SerializeField] ReferenceProvider m_ReferenceProvider;
        [SerializeField] UIElementFactory m_ElementFactory;
        [SerializeField] PlacingManager m_PlacingManager;
        [SerializeField] WorldEditor m_WorldEditor;

        const string TOOLBAR_NAME = "PlacingToolbar";
        const string WORKSPACE_NAME = "LocationViewWorkSpace";
        const string SLOT_NAME_PREFIX = "PlacingSlot";
        const string CHOOSER_NAME_PREFIX = "PlacingSlotChooser";
        const string ONTO_SELECTION_BUTTON_NAME = "PlaceOntoSelectionButton";
        const string ACTIVE_SLOT_STYLE_NAME = "placing-toolbar-slot--active";
        const string EMPTY_SLOT_LABEL = "+";

        static readonly List<AssetTypes> m_AllAssetTypes = Enum.GetValues(typeof(AssetTypes)).Cast<AssetTypes>().ToList();

        PlacingSlot m_ActiveSlot;
        Button m_ActiveSlotButton;

        /// <summary>
        /// Builds the toolbar at the end of the page; the fixed slots come first, numbered on
        /// into the dynamic ones. The page must hold the workspace element.
        /// </summary>
        public void Setup(VisualElement pageRoot)
        {
            VisualElement toolbar = m_ElementFactory.CreateContainer(pageRoot, ContainerStyles.HorizontalDirection, TOOLBAR_NAME);

            PlacingSlot[] slots = m_PlacingManager.FixedSlots.Concat(m_PlacingManager.DynamicSlots).ToArray();
            for (int i = 0; i < slots.Length; i++)
            {
                CreateSlot(toolbar, slots[i], i);
            }

            Button ontoSelectionButton = m_ElementFactory.CreateButton(toolbar, "Onto selection", ButtonStyles.None, ONTO_SELECTION_BUTTON_NAME);
            ontoSelectionButton.clicked += PlaceOntoSelection;

            pageRoot.Q(WORKSPACE_NAME).RegisterCallback<ClickEvent>(evt => PlaceUnderCursor());
        }

        void CreateSlot(VisualElement toolbar, PlacingSlot slot, int index)
        {
            Button slotButton = m_ElementFactory.CreateButton(toolbar, GetSlotLabel(slot.Asset), ButtonStyles.None, SLOT_NAME_PREFIX + index);
            slotButton.clicked += () => Activate(slot, slotButton);

            if (!slot.IsAssignable)
            {
                return;
            }

            // A chosen asset is reported once it is loaded; the slot then becomes the active one.
            slot.OnAssetAssignmentChanged += asset =>
            {
                slotButton.text = GetSlotLabel(asset);
                Activate(slot, slotButton);
            };

            Button chooserButton = m_ElementFactory.CreateButton(toolbar, "...", ButtonStyles.Small, CHOOSER_NAME_PREFIX + index);
            List<DropdownItem> assetItems = new List<DropdownItem>();
            // Registered before the menu's own click handler, so the list is filled with the
            // assets of that moment just before the menu reads it.
            chooserButton.clicked += () =>
            {
                assetItems.Clear();
                foreach (Asset asset in m_ReferenceProvider.AssetDatabase.Search(m_AllAssetTypes).Where(asset => asset.CanBeInADynamicSlot()))
                {
                    assetItems.Add(new DropdownItem(asset.MetaData.Name, item => slot.AssignAsset(m_ReferenceProvider, asset)));
                }
            };
            m_ElementFactory.CreateDropdownMenu(chooserButton).AddMenuItemsList(assetItems);
        }

        /// <summary>
        /// A slot without an asset leaves no slot active.
        /// </summary>
        void Activate(PlacingSlot slot, Button slotButton)
        {
            Deactivate();

            if (slot.Asset == null)
            {
                return;
            }

            m_ActiveSlot = slot;
            m_ActiveSlotButton = slotButton;
            m_ActiveSlotButton.AddToClassList(ACTIVE_SLOT_STYLE_NAME);
        }

        void Deactivate()
        {
            m_ActiveSlotButton?.RemoveFromClassList(ACTIVE_SLOT_STYLE_NAME);
            m_ActiveSlot = null;
            m_ActiveSlotButton = null;
        }

        /// <summary>
        /// Applies the active asset to the object under the cursor when the placing manager
        /// says so, else places it at the point under the cursor; either way the slot is then no
        /// longer active.
        /// </summary>
        void PlaceUnderCursor()
        {
            Asset asset = m_ActiveSlot?.Asset;
            switch (m_PlacingManager.GetMode(asset))
            {
                case PlacingManager.Modes.Applying:
                    m_PlacingManager.TryGetFirstHitObject(out RaycastHit hit);
                    m_PlacingManager.TryApply(asset, hit.collider.gameObject.GetComponentInParent<ObjectIdentifierData>().gameObject);
                    break;

                case PlacingManager.Modes.Placing:
                    m_PlacingManager.TryPlacingAndTryApply(asset, m_PlacingManager.GetPositionUnderCursor());
                    break;
            }

            Deactivate();
        }

        /// <summary>
        /// As under the cursor, applying wins: the asset is applied to each selected object that
        /// has the component it needs, and placed as a new child of the others; the slot is then
        /// no longer active.
        /// </summary>
        void PlaceOntoSelection()
        {
            Asset asset = m_ActiveSlot?.Asset;
            if (asset == null)
            {
                return;
            }

            foreach (WorldEditor.SelectedObject selectedObject in m_WorldEditor.SelectedGameObjects)
            {
                if (asset.CanBeApplied() && AssetTypeSettings.HasRequiredComponent(selectedObject.gameObject, asset.MetaData.AssetType))
                    m_PlacingManager.TryApply(asset, selectedObject.gameObject);
                else
                    m_PlacingManager.TryPlacingAndTryApply(asset, selectedObject.gameObject);
            }

            Deactivate();
        }

        /// <summary>
        /// The asset's name; the special assets have none and show their type's name.
        /// </summary>
        string GetSlotLabel(Asset asset)
        {
            if (asset == null)
                return EMPTY_SLOT_LABEL;

            if (!string.IsNullOrEmpty(asset.MetaData.Name))
                return asset.MetaData.Name;

            return m_ReferenceProvider.LocalizationSystem.Localize(m_ReferenceProvider.AssetDataProvider.GetNameLocalizationKeyForAssetType(asset.MetaData.AssetType));
        }
    }
}
