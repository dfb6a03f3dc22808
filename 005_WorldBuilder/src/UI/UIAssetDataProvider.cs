using UnityEngine;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// An asset type's name key is "ASSET_TYPE_" and the type's name in capitals; its icon is the
    /// icon named like the type.
    /// </summary>
    public class UIAssetDataProvider : MonoBehaviour, IUIAssetDataProvider
    {
        #region Const Fields
        private const string NAME_KEY_PREFIX = "ASSET_TYPE_";
        #endregion

        #region Serialized Fields
        [SerializeField] private IconProvider m_IconProvider;
        #endregion

        #region Methods - Public
        public string GetNameLocalizationKeyForAssetType(AssetTypes assetType)
        {
            return NAME_KEY_PREFIX + assetType.ToString().ToUpperInvariant();
        }

        public Texture2D GetIconByAssetType(AssetTypes assetType)
        {
            return m_IconProvider.GetIconByName(assetType.ToString());
        }
        #endregion
    }
}
