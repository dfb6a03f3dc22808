using UnityEngine;
using WorldBuilder.AssetManagment;

namespace WorldBuilder.Plugins.UI
{
    /// <summary>
    /// How the interface shows an asset type: its name's localization key and its icon.
    /// </summary>
    public interface IUIAssetDataProvider
    {
        string GetNameLocalizationKeyForAssetType(AssetTypes assetType);

        Texture2D GetIconByAssetType(AssetTypes assetType);
    }
}
