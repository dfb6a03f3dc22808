using System;
using System.Collections.Generic;
using System.Linq;
using CyvaZo.AssetManagment;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The side bar's Assets page: the built-in assets and the project's own in a table, filtered
    /// by type and by a search text, and the way into the import of local files.
    /// </summary>
    public class UIAssetManagerController : MonoBehaviour, IUIAssetManagerController
    {
        [SerializeField] ReferenceProvider m_ReferenceProvider;
        [SerializeField] UIElementFactory m_ElementFactory;

        const string IMPORT_BUTTON_NAME = "ImportAssetButton";
        const string ASSET_LIST_NAME = "AssetList";
        const string THUMBNAIL_STYLE_NAME = "asset-thumbnail";

        /// <summary>
        /// The types local files can be imported as, which are also the type filter's tabs, in
        /// tab order.
        /// </summary>
        static readonly AssetTypes[] m_ImportAssetTypes = Enum.GetValues(typeof(AssetTypes)).Cast<AssetTypes>()
            .Where(assetType => AssetTypeSettings.GetFileEndingsByAssetType(assetType).Length > 0).ToArray();

        /// <summary>
        /// Column widths: thumbnail, name (grows), type, source.
        /// </summary>
        int[] m_Widths = new int[] { 60, 0, 150, 150 };

        readonly UILocalAssetImportTypeSelectionWindow m_ImportTypeSelectionWindow = new UILocalAssetImportTypeSelectionWindow();

        IUIMultiSelection m_AssetTypeSelection;
        IUISearchField m_SearchField;
        IUITable m_AssetList;

        public void BuildPage(bool open, VisualElement pageRoot)
        {
            // The page is rebuilt each time it opens, so it lists the assets added meanwhile.
            if (!open)
            {
                return;
            }

            pageRoot.Clear();
            m_ElementFactory.CreateLabel(pageRoot, "Assets", LabelStyles.Header1);

            VisualElement filterContainer = m_ElementFactory.CreateContainer(pageRoot, ContainerStyles.FILTER_BAR);
            SetupAssetTypeSelector(filterContainer);
            SetupSearchField(filterContainer);

            Button importButton = m_ElementFactory.CreateButtonLocalized(filterContainer, "IMPORT", ButtonStyles.None, IMPORT_BUTTON_NAME);
            importButton.clicked += () => m_ImportTypeSelectionWindow.CreateWindow(m_ReferenceProvider, m_ImportAssetTypes);

            SetupTable(pageRoot);
            Search();
        }

        /// <summary>
        /// Lists the assets again, for example after an import; does nothing before the page was
        /// built.
        /// </summary>
        public void Refresh()
        {
            if (m_AssetList != null)
            {
                Search();
            }
        }

        void SetupAssetTypeSelector(VisualElement parent)
        {
            IUISelection multiSelection = m_ElementFactory.CreateTabSelection(parent, true);
            foreach (AssetTypes assetType in m_ImportAssetTypes)
            {
                multiSelection.Add(GetAssetTypeName(assetType), Search, Search);
            }

            m_AssetTypeSelection = (IUIMultiSelection)multiSelection;
        }

        void SetupSearchField(VisualElement parent)
        {
            m_SearchField = m_ElementFactory.CreateSearchField(parent, "#SEARCH_ASSET_BROWSER");
            m_SearchField.OnSearch += searchTerm => Search();
        }

        void SetupTable(VisualElement parent)
        {
            string[] titles = new string[] { "", "Name", "Type", "Source" };
            m_AssetList = m_ElementFactory.CreateTable(parent, titles, m_Widths, TableStyles.SHOW_HEADER, TableLabelStyles.SHOW_HEADER, TableEntryStyles.SHOW_CELL_BORDERS, ASSET_LIST_NAME);
        }

        /// <summary>
        /// Keeps the assets of the selected types (of every type when no tab is selected) whose
        /// name holds the search text, in any case.
        /// </summary>
        void Search()
        {
            List<AssetTypes> selectedTypes = new List<AssetTypes>();
            for (int i = 0; i < m_ImportAssetTypes.Length; i++)
            {
                if (m_AssetTypeSelection.IsSelectedByIndex(i))
                    selectedTypes.Add(m_ImportAssetTypes[i]);
            }

            if (selectedTypes.Count == 0)
            {
                selectedTypes = Enum.GetValues(typeof(AssetTypes)).Cast<AssetTypes>().ToList();
            }

            string searchText = m_SearchField.TextField.value ?? "";
            List<Asset> assets = m_ReferenceProvider.AssetDatabase.Search(selectedTypes)
                .Where(asset => (asset.MetaData.Name ?? "").IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();

            m_AssetList.Clear();
            foreach (Asset asset in assets)
            {
                m_AssetList.Add(CreateAssetTableEntry(asset), asset);
            }
        }

        /// <summary>
        /// The thumbnail cell shows the first thumbnail that has an image; the source is
        /// "Built-in" for assets without files in the project.
        /// </summary>
        VisualElement[] CreateAssetTableEntry(Asset asset)
        {
            VisualElement thumbnail = new VisualElement();
            thumbnail.AddToClassList(THUMBNAIL_STYLE_NAME);
            Thumbnail imageThumbnail = asset.Thumbnails?.FirstOrDefault(t => t.Texture != null);
            if (imageThumbnail != null)
            {
                thumbnail.style.backgroundImage = imageThumbnail.Texture;
            }

            return new VisualElement[]
            {
                thumbnail,
                new Label(asset.MetaData.Name),
                new Label(GetAssetTypeName(asset.MetaData.AssetType)),
                new Label(asset.FilePaths == null ? "Built-in" : "Project"),
            };
        }

        string GetAssetTypeName(AssetTypes assetType)
        {
            return m_ReferenceProvider.LocalizationSystem.Localize(m_ReferenceProvider.AssetDataProvider.GetNameLocalizationKeyForAssetType(assetType));
        }
    }
}
