using System;
using UnityEngine;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Makes the six special assets of the placing toolbar's fixed slots: objects that come from
    /// no file.
    /// </summary>
    public class SpecialAssetsProvider : MonoBehaviour
    {
        #region Public Properties

        public Asset EmptyObject => m_EmptyObject;
        public Asset Light => m_Light;
        /// <summary>
        /// Its content is the text a new text object starts with.
        /// </summary>
        public Asset TextObject => m_TextObject;
        public Asset TriggerZone => m_TriggerZone;
        public Asset SnapField => m_SnapField;
        public Asset Button => m_Button;

        #endregion Public Properties

        #region Public Methods

        public void Setup()
        {
            m_EmptyObject = CreateAsset(AssetTypes.Empty);
            m_Light = CreateAsset(AssetTypes.Lights);
            m_TextObject = CreateAsset(AssetTypes.TextAnnotation, "Text");
            m_TriggerZone = CreateAsset(AssetTypes.TriggerZone);
            m_SnapField = CreateAsset(AssetTypes.SnapField);
            m_Button = CreateAsset(AssetTypes.Button);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The asset has no name, so a placed object takes the name of its type; it is loaded
        /// from the start.
        /// </summary>
        private static Asset CreateAsset(AssetTypes assetType, object content = null)
        {
            var metaData = new AssetMetaData { Id = Guid.NewGuid(), AssetType = assetType };
            return new Asset(null, metaData, null, null, null, content, null);
        }

        #endregion Private Methods

        #region Private Fields

        private Asset m_EmptyObject;
        private Asset m_Light;
        private Asset m_TextObject;
        private Asset m_TriggerZone;
        private Asset m_SnapField;
        private Asset m_Button;

        #endregion Private Fields
    }
}
