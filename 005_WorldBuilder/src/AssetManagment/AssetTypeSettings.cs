using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WorldBuilder.Core.Components;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The file endings each asset type takes, written without the dot, and the data component an
    /// asset of each type is applied to.
    /// </summary>
    public static class AssetTypeSettings
    {
        #region Public Methods

        /// <summary>
        /// An empty array for types that come from no file.
        /// </summary>
        public static string[] GetFileEndingsByAssetType(AssetTypes assetType)
        {
            if (m_FileEndingsByAssetType.TryGetValue(assetType, out string[] fileEndings))
                return fileEndings;

            return new string[0];
        }

        /// <summary>
        /// Takes the ending with or without its dot (".mp4" or "mp4"), in any case; Empty when no
        /// type takes it.
        /// </summary>
        public static AssetTypes GetAssetTypeByFileEnding(string fileEnding)
        {
            string ending = (fileEnding ?? string.Empty).TrimStart('.').ToLowerInvariant();

            foreach (var fileEndings in m_FileEndingsByAssetType)
            {
                if (fileEndings.Value.Contains(ending))
                    return fileEndings.Key;
            }

            return AssetTypes.Empty;
        }

        /// <summary>
        /// The data component the asset applier writes an asset of the type into; null for types
        /// that are not applied.
        /// </summary>
        public static Type GetApplyComponentType(AssetTypes assetType)
        {
            if (m_ApplyComponentTypeByAssetType.TryGetValue(assetType, out Type componentType))
                return componentType;

            return null;
        }

        /// <summary>
        /// Whether the object carries the data component that an asset of the type is applied to.
        /// </summary>
        public static bool HasRequiredComponent(GameObject target, AssetTypes assetType)
        {
            Type componentType = GetApplyComponentType(assetType);
            return target != null && componentType != null && target.GetComponent(componentType) != null;
        }

        #endregion Public Methods

        #region Private Fields

        private static readonly Dictionary<AssetTypes, string[]> m_FileEndingsByAssetType = new Dictionary<AssetTypes, string[]>
        {
            { AssetTypes.Prefabs, new[] { "fbx", "obj", "gltf", "glb", "dae", "ply", "stl", "3ds" } },
            { AssetTypes.TextFiles, new[] { "txt", "json" } },
            { AssetTypes.Images, new[] { "png", "jpg", "jpeg", "webp" } },
            { AssetTypes.Audio, new[] { "mp3", "wav", "ogg" } },
            { AssetTypes.Videos, new[] { "mp4", "webm", "m4v", "ogv" } },
            { AssetTypes.Mov, new[] { "mov" } },
        };

        private static readonly Dictionary<AssetTypes, Type> m_ApplyComponentTypeByAssetType = new Dictionary<AssetTypes, Type>
        {
            { AssetTypes.Materials, typeof(VisualObjectData) },
            { AssetTypes.Images, typeof(ImageScreenData) },
            { AssetTypes.ImageCollection, typeof(ImageCollectionScreenData) },
            { AssetTypes.TextFiles, typeof(TextObjectData) },
            { AssetTypes.TextAnnotation, typeof(TextObjectData) },
            { AssetTypes.Audio, typeof(AudioData) },
            { AssetTypes.Videos, typeof(VideoScreenData) },
        };

        #endregion Private Fields
    }
}
