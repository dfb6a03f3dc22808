/*
 * Pushes an asset's id or content onto a matching data component already on the target object,
 * with the component chosen by the asset's type. PlacingManager.TryApply calls it both for an
 * object under the cursor and for an object it has just placed, after ApplyDataComponents has
 * added the components these branches look up.
 */
using UnityEngine;
using WorldBuilder.Core.Components;

namespace WorldBuilder.AssetManagment
{
    public static class AssetApplier
    {
        public static void ApplyAsset(Asset asset, GameObject target)
        {
            // An asset that reports it cannot be applied leaves the target untouched.
            if (!asset.CanBeApplied())
                return;

            var assetType = asset.MetaData.AssetType;

            // Check if the asset type is set to unknown or invalid
            var componentType = AssetTypeSettings.GetApplyComponentType(assetType);
            // A type with no apply component in AssetTypeSettings stops here; for scripts, this
            // same type is the one added to the target further down.
            if (componentType == null)
                return;


            // Most branches pass only the asset id and let the component resolve it. The
            // text-annotation branch instead hands over the asset's object itself.
            if (assetType == AssetTypes.Materials)
            {
                var dataObject = target.GetComponent<VisualObjectData>();
                dataObject.ChangeMaterial(asset.MetaData.Id);
            }
            else if (assetType == AssetTypes.Images)
            {

                var dataObject = target.GetComponent<ImageScreenData>();
                // The image and image-collection branches use ?. so a target without that
                // component is skipped.
                dataObject?.SetImage(asset.MetaData.Id);
            }
            else if (assetType == AssetTypes.ImageCollection)
            {

                var dataObject = target.GetComponent<ImageCollectionScreenData>();
                dataObject?.ChangeImageCollectionAsset(asset.MetaData.Id); // The first Image as default
            }
            else if (assetType == AssetTypes.TextFiles)
            {
                var dataObject = target.GetComponent<TextObjectData>();
                dataObject.SetAsset(asset.MetaData.Id);
                // This is called after SetAsset, so the default text is taken from the asset just
                // assigned.
                dataObject.SetDefaultAssetText();
            }
            else if (assetType == AssetTypes.TextAnnotation)
            {
                var dataObject = target.GetComponent<TextObjectData>();
                // get the annotation from the asset
                var annotation = asset.GetObject() as string;
                dataObject.SetText(annotation);
            }
            else if (assetType == AssetTypes.Audio)
            {
                var dataObject = target.GetComponent<AudioData>();
                dataObject.SetAsset(asset.MetaData.Id);
            }
            else if (assetType == AssetTypes.Script)
            {
                // Scripts add a new component of the settings type instead of configuring one
                // already on the target.
                target.AddComponent(componentType);
            }
            else if (assetType == AssetTypes.Videos)
            {
                var dataObject = target.GetComponent<VideoScreenData>();
                dataObject.SetAsset(asset.MetaData.Id);
            }
        }
    }

}
