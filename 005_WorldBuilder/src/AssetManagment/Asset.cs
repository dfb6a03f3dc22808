using System;
using System.Collections.Generic;
using Daltavio.Processes;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// An entry of the asset database: its metadata, where its content is, and the content once it
    /// is loaded. An asset made without a load process is loaded from the start.
    /// </summary>
    public class Asset
    {
        #region Public Events

        /// <summary>
        /// Raised once, when the load process has succeeded.
        /// </summary>
        public event Action<Asset> OnAssetLoaded;

        #endregion Public Events

        #region Public Properties

        public AssetMetaData MetaData => m_MetaData;
        public string Url => m_Url;
        /// <summary>
        /// The asset's files in the project's Assets folder; null for assets that have none.
        /// </summary>
        public List<string> FilePaths => m_FilePaths;
        public List<Thumbnail> Thumbnails => m_Thumbnails;
        public bool IsLoaded => m_IsLoaded;

        #endregion Public Properties

        #region Public Constructors

        public Asset(IAssetsProvider provider, AssetMetaData metaData, string url, List<string> filePaths, List<Thumbnail> thumbnails, object loadedObject, Process loadProcess)
        {
            m_Provider = provider;
            m_MetaData = metaData;
            m_Url = url;
            m_FilePaths = filePaths;
            m_Thumbnails = thumbnails;
            m_LoadedObject = loadedObject;
            m_LoadProcess = loadProcess;
            m_IsLoaded = loadProcess == null;

            if (m_LoadProcess != null)
                m_LoadProcess.onFinished += OnLoadProcessFinished;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Starts the load process unless the asset is loaded or loading; a failed load can be
        /// started again.
        /// </summary>
        public void Load()
        {
            if (m_IsLoaded || m_LoadProcess.Status == Process.ProcessStatus.Running)
                return;

            m_LoadProcess.Start();
        }

        /// <summary>
        /// The loaded content: a texture, text, model or prefab, depending on the type; null
        /// before loading.
        /// </summary>
        public object GetObject()
        {
            return m_LoadedObject;
        }

        public bool CanBePlaced()
        {
            return m_PlaceableTypes.Contains(m_MetaData.AssetType);
        }

        public bool CanBeApplied()
        {
            return m_ApplicableTypes.Contains(m_MetaData.AssetType);
        }

        /// <summary>
        /// The special assets keep to the fixed slots; every other asset that can be placed or
        /// applied may go into a dynamic slot.
        /// </summary>
        public bool CanBeInADynamicSlot()
        {
            return (CanBePlaced() || CanBeApplied()) && !m_SpecialTypes.Contains(m_MetaData.AssetType);
        }

        #endregion Public Methods

        #region Private Methods

        private void OnLoadProcessFinished(Process.ProcessStatus status)
        {
            if (status != Process.ProcessStatus.SUCCESS)
                return;

            if (m_LoadProcess is LoadBuiltInAssetProcess loadBuiltInAssetProcess)
                m_LoadedObject = loadBuiltInAssetProcess.LoadedObject;

            m_IsLoaded = true;
            OnAssetLoaded?.Invoke(this);
        }

        #endregion Private Methods

        #region Private Fields

        // The types the placing manager gives data components to.
        private static readonly HashSet<AssetTypes> m_PlaceableTypes = new HashSet<AssetTypes>
        {
            AssetTypes.Empty, AssetTypes.Prefabs, AssetTypes.Lights, AssetTypes.TextAnnotation, AssetTypes.TriggerZone,
            AssetTypes.SnapField, AssetTypes.Button, AssetTypes.TextFiles, AssetTypes.Images, AssetTypes.ImageCollection,
            AssetTypes.Audio, AssetTypes.Videos
        };

        // The types the asset applier writes into an object's data components.
        private static readonly HashSet<AssetTypes> m_ApplicableTypes = new HashSet<AssetTypes>
        {
            AssetTypes.Materials, AssetTypes.Images, AssetTypes.ImageCollection, AssetTypes.TextFiles, AssetTypes.TextAnnotation,
            AssetTypes.Audio, AssetTypes.Script, AssetTypes.Videos
        };

        // The types of the six special assets of the fixed placing slots.
        private static readonly HashSet<AssetTypes> m_SpecialTypes = new HashSet<AssetTypes>
        {
            AssetTypes.Empty, AssetTypes.Lights, AssetTypes.TextAnnotation, AssetTypes.TriggerZone, AssetTypes.SnapField, AssetTypes.Button
        };

        private IAssetsProvider m_Provider;
        private AssetMetaData m_MetaData;
        private string m_Url;
        private List<string> m_FilePaths;
        private List<Thumbnail> m_Thumbnails;
        private object m_LoadedObject;
        private Process m_LoadProcess;
        private bool m_IsLoaded;

        #endregion Private Fields
    }
}
