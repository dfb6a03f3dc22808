using System.Collections;
using Daltavio.Processes;
using UnityEngine;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Loads a built-in asset's content from the Resources shipped with the builder; the asset's
    /// origin URL is its path there. Fails when nothing is found at that path.
    /// </summary>
    public class LoadBuiltInAssetProcess : Process
    {
        #region Public Properties

        public Object LoadedObject => m_LoadedObject;

        #endregion Public Properties

        #region Public Constructors

        public LoadBuiltInAssetProcess(AssetMetaData metaData, string name = "Load Built-In Asset") : base(name)
        {
            m_MetaData = metaData;
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override IEnumerator ProcessFunc()
        {
            m_LoadedObject = Resources.Load(m_MetaData.Origin.WbbUrl);
            if (m_LoadedObject == null)
            {
                Debug.LogError("Built-in asset \"" + m_MetaData.Name + "\" not found at " + m_MetaData.Origin.WbbUrl);
                m_Status = ProcessStatus.Failed;
            }
            yield break;
        }

        #endregion Protected Methods

        #region Private Fields

        private AssetMetaData m_MetaData;
        private Object m_LoadedObject;

        #endregion Private Fields
    }
}
