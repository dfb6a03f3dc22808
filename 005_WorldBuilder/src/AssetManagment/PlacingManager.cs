/*
 * Turns a selected asset into scene changes at the mouse. GetMode decides whether a click would
 * apply the asset to the object under the cursor or place a new object. The TryPlacingAndTryApply
 * overloads create that object either at a world position or as a child of a parent. Each new
 * object gets identifier, visibility and transform data plus a data component for its type, and is
 * named and registered with the ObjectManager. World placement also turns it toward the camera's
 * yaw and nudges screens and buttons, and AssetApplier then writes the asset onto it when the
 * asset can be applied. Setup must run first so the slot arrays exist.
 */
using System;
using UnityEngine;
using WorldBuilder.Core.Components;
using WorldBuilder.Editor;
using WorldBuilder.Plugins;

namespace WorldBuilder.AssetManagment
{
    public class PlacingManager : MonoBehaviour
    {
        #region Public Enums

        /// <summary>
        /// The result of GetMode: do nothing, create a new object, or write the asset onto the
        /// targeted object.
        /// </summary>
        public enum Modes : byte
        {
            None,
            Placing,
            Applying
        }

        #endregion Public Enums

        #region Public Properties

        /// <summary>
        /// Both arrays stay null until Setup runs.
        /// </summary>
        public PlacingSlot[] FixedSlots => m_FixedSlots;
        public PlacingSlot[] DynamicSlots => m_DynamicSlots;

        #endregion Public Properties

        #region Public Methods

        public void Setup(SpecialAssetsProvider specialAssetsProvider)
        {
            // Builds six fixed slots that cannot be assigned. Each holds one special asset from
            // the provider, in this order: empty object, light, text object, trigger zone, snap
            // field, button.
            m_FixedSlots = new PlacingSlot[]
            {
                new PlacingSlot(false, specialAssetsProvider.EmptyObject),
                new PlacingSlot(false, specialAssetsProvider.Light),
                new PlacingSlot(false, specialAssetsProvider.TextObject),
                new PlacingSlot(false, specialAssetsProvider.TriggerZone),
                new PlacingSlot(false, specialAssetsProvider.SnapField),
                new PlacingSlot(false, specialAssetsProvider.Button),
            };

            // Ten empty, assignable slots, which PlacingSlot.AssignAsset fills with assets allowed
            // in a dynamic slot.
            m_DynamicSlots = new PlacingSlot[10] { new PlacingSlot(true), new PlacingSlot(true), new PlacingSlot(true), new PlacingSlot(true), new PlacingSlot(true),
            new PlacingSlot(true), new PlacingSlot(true), new PlacingSlot(true), new PlacingSlot(true), new PlacingSlot(true)};
        }

        /// <summary>
        /// This query and IsInWorkspace both go straight to the serialized mouse handler.
        /// </summary>
        public Vector3 GetPositionUnderCursor()
        {
            return m_MouseHandler.GetPositionUnderCursor();
        }

        public bool IsInWorkspace()
        {
            return m_MouseHandler.IsInLocationViewWorkSpace;
        }

        /// <summary>
        /// Applying wins over placing. It is chosen only when the asset can be applied, a ray hits
        /// something, and the hit's identifier object carries the component AssetTypeSettings
        /// requires for the asset type. Otherwise a placeable asset gives Placing, and any other
        /// asset gives None.
        /// </summary>
        public Modes GetMode(Asset asset)
        {
            // Returns Modes.None if there is no asset assigned to the placingManager
            if (asset == null)
                return Modes.None;

            // Check if there is already an object to target at
            var isHitting = TryGetFirstHitObject(out var hit);
            GameObject targetedGameObject = null;
            if (isHitting)
            {
                // set the hit object to the camera focused object
                targetedGameObject = GetObjectIdentifierObject(hit.collider.gameObject);
            }

            // Return apply mode if the targeted object has the right component
            if (asset.CanBeApplied() && isHitting && AssetTypeSettings.HasRequiredComponent(targetedGameObject, asset.MetaData.AssetType))
            {
                return Modes.Applying;
            }

            // Return Place mode if if can be placed
            if (asset.CanBePlaced())
            {
                return Modes.Placing;
            }


            return Modes.None;

        }

        /// <summary>
        /// Returns false with a default hit when the ray test gives null or an empty array.
        /// Otherwise it returns the first element in whatever order the mouse handler supplies.
        /// </summary>
        public bool TryGetFirstHitObject(out RaycastHit hit)
        {
            hit = new RaycastHit();

            // Raycast for colliders under the cursor
            var result = m_MouseHandler.TestHit(m_RayCastLayers);

            // No object hit
            if (result == null || result.Length == 0)
                return false;

            // Returns the first hit
            hit = result[0];
            return true;
        }

        /// <summary>
        /// World-position variant. If the asset's object is a GameObject, a prefab instance is
        /// created at the position; otherwise an empty GameObject named after the asset type is
        /// created there. The object is then turned, given its data components, nudged, and finally
        /// receives the asset.
        /// </summary>
        public void TryPlacingAndTryApply(Asset asset, Vector3 position)
        {
            if (asset == null)
                return;

            // can the asset assigned to placingManager be placed
            if (!asset.CanBePlaced())
                return;

            // Creating new GameObject
            GameObject newGo = null;
            var prefab = asset.GetObject() as GameObject;

            if (prefab == null)
            {
                newGo = new GameObject(GetPlacingObjectName(asset));
                newGo.transform.position = position;
            }
            else
                newGo = GameObject.Instantiate(prefab, position, Quaternion.identity);

            if (newGo == null)
                return;

            // Rotate Object to face the camera
            newGo.transform.rotation = Quaternion.Euler(0f, m_Camera.transform.eulerAngles.y, 0f);

            // Set all Data Components to the new Placed Object
            ApplyDataComponents(asset, newGo);

            // Adjust Location and Scale if needed
            AdjustPlacingPosition(asset, newGo);

            // Try applying the assigned asset to the newly created object
            // for example when an object gets placed with the application Asset
            if (asset.CanBeApplied())
                TryApply(asset, newGo);
        }

        /// <summary>
        /// Parent variant. An empty object becomes a child at the local origin with identity local
        /// rotation, while a prefab instance keeps its own local transform under the parent.
        /// Neither case gets the camera-facing rotation or AdjustPlacingPosition.
        /// </summary>
        public void TryPlacingAndTryApply(Asset asset, GameObject parent)
        {
            if (asset == null || parent == null)
                return;

            // can the asset assigned to placingManager be placed
            if (!asset.CanBePlaced())
                return;

            // Create new GameObject
            GameObject newGo = null;
            var prefab = asset.GetObject() as GameObject;

            if (prefab == null)
            {
                newGo = new GameObject(GetPlacingObjectName(asset));
                newGo.transform.parent = parent.transform;
                newGo.transform.localPosition = Vector3.zero;
                newGo.transform.localRotation = Quaternion.identity;
            }
            else
                newGo = GameObject.Instantiate(prefab, parent.transform);

            if (newGo == null)
                return;

            // Set all Data Components to the new Placed Object
            ApplyDataComponents(asset, newGo);

            // Try applying the assigned asset to the newly created object
            // for example when an object gets placed with the application Asset
            if (asset.CanBeApplied())
                TryApply(asset, newGo);
        }

        /// <summary>
        /// Applies the placing asset (if possible) to the assigned game object
        /// </summary>
        public void TryApply(Asset asset, GameObject target)
        {
            // A null asset or target is ignored; everything else is decided by AssetApplier.
            if (asset == null || target == null)
                return;

            AssetApplier.ApplyAsset(asset, target);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Adds identifier, visibility and transform data if they are missing, then one data
        /// component chosen by asset type. Materials, readme, name annotation, script and any
        /// unlisted type add nothing further. The object is then named and registered.
        /// </summary>
        private void ApplyDataComponents(Asset asset, GameObject go)
        {
            TryAddComponent<ObjectIdentifierData>(go);
            // Read after the add, so it refers either to the prefab's existing component or to the
            // one just added.
            var dataComponentObjectIdentifier = go.GetComponent<ObjectIdentifierData>();

            TryAddComponent<VisibilityData>(go);
            TryAddComponent<TransformData>(go);


            switch (asset.MetaData.AssetType)
            {
                case AssetTypes.Prefabs:
                    TryAddComponent<VisualObjectData>(go);
                    // Prefabs also record the asset id on their visual data.
                    go.GetComponent<VisualObjectData>().SetGuid(asset.MetaData.Id);
                    break;

                case AssetTypes.Lights:
                    TryAddComponent<LightData>(go);
                    break;

                case AssetTypes.TextAnnotation:
                    TryAddComponent<TextObjectData>(go);
                    break;

                case AssetTypes.TriggerZone:
                    TryAddComponent<TriggerZoneData>(go);
                    break;

                case AssetTypes.SnapField:
                    TryAddComponent<SnapFieldData>(go);
                    break;

                case AssetTypes.Button:
                    TryAddComponent<ButtonData>(go);
                    break;

                case AssetTypes.TextFiles:
                    TryAddComponent<TextObjectData>(go);
                    break;

                case AssetTypes.Images:
                    TryAddComponent<ImageScreenData>(go);
                    break;

                case AssetTypes.ImageCollection:
                    TryAddComponent<ImageCollectionScreenData>(go);
                    break;

                case AssetTypes.Audio:
                    TryAddComponent<AudioData>(go);
                    break;

                case AssetTypes.Videos:
                    TryAddComponent<VideoScreenData>(go);
                    break;


                case AssetTypes.Materials:
                    break;

                case AssetTypes.Readme:
                    break;

                case AssetTypes.NameAnnotation:
                    break;

                case AssetTypes.Script:
                    break;
            }



            var name = asset.MetaData.Name;
            // An asset without a name falls back to the localized default name for its type, taken
            // from the asset data provider.
            if (string.IsNullOrEmpty(name))
                name = m_ReferenceProvider.LocalizationSystem.Localize(m_ReferenceProvider.AssetDataProvider.GetNameLocalizationKeyForAssetType(asset.MetaData.AssetType));

            dataComponentObjectIdentifier.ChangeName(name);

            // The name is set before registration, and ?. skips registration when no ObjectManager
            // instance exists.
            ObjectManager.Instance?.RegisterObject(dataComponentObjectIdentifier);
        }

        /// <summary>
        /// Adds T only when the object has none, so a component a prefab already carries is kept
        /// and not duplicated.
        /// </summary>
        private void TryAddComponent<T>(GameObject go) where T : DataComponentBase
        {
            if (go.GetComponent<T>() == null)
                go.AddComponent<T>();
        }

        /// <summary>
        /// This name is used only for objects created without a prefab; any type not listed here
        /// gets "Unknown".
        /// </summary>
        private string GetPlacingObjectName(Asset asset)
        {
            switch (asset.MetaData.AssetType)
            {
                case AssetTypes.Empty:
                    return "Empty";

                case AssetTypes.TextAnnotation:
                    return "TextObject";

                case AssetTypes.Audio:
                    return "AudioSource";

                case AssetTypes.Lights:
                    return "Light";

                case AssetTypes.Images:
                case AssetTypes.ImageCollection:
                    return "Screen";

                case AssetTypes.Videos:
                    return "VideoScreen";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the hit object itself if it has ObjectIdentifierData, otherwise the nearest
        /// ancestor that has it, otherwise null.
        /// </summary>
        private GameObject GetObjectIdentifierObject(GameObject hitGo)
        {
            if (hitGo == null)
                return null;

            // check if hit game has the data component
            if (hitGo.GetComponent<ObjectIdentifierData>() != null)
                return hitGo;

            // check if something in the parents has the data component
            var parentDataComponent = hitGo.GetComponentInParent<ObjectIdentifierData>();
            if (parentDataComponent != null)
                return parentDataComponent.gameObject;

            return null;
        }

        /// <summary>
        /// Uses the sign of the dot product between the camera-to-object vector and the camera's
        /// right and up axes to tell which side of the view centre the object is on. A zero result
        /// counts as right or above.
        /// </summary>
        private void AdjustPlacingPosition(Asset asset, GameObject go)
        {
            switch (asset.MetaData.AssetType)
            {
                case AssetTypes.Images:
                case AssetTypes.ImageCollection:
                case AssetTypes.Videos:
                    {
                        // moving the screens a bit into dependencies to current camera view
                        var vectorCameraToImage = go.transform.position - m_Camera.transform.position;
                        var dot = Vector3.Dot(m_Camera.transform.right, vectorCameraToImage);
                        bool imageIsOnRightSide;
                        if (dot >= 0)
                            imageIsOnRightSide = true;
                        else
                            imageIsOnRightSide = false;


                        dot = Vector3.Dot(m_Camera.transform.up, vectorCameraToImage);
                        bool imageIsAboveCamera;
                        if (dot >= 0)
                            imageIsAboveCamera = true;
                        else
                            imageIsAboveCamera = false;


                        // Screens only move left and down: by 1.6 along camera right when on the
                        // right side, and by 0.9 along camera up when above. For example, an
                        // offset of (2, 1, 5) ends at (0.4, 0.1, 5), while (-2, -1, 5) stays where
                        // it is.
                        if (imageIsOnRightSide)
                        {
                            go.transform.position = go.transform.position - (1.6f * m_Camera.transform.right);
                        }

                        if (imageIsAboveCamera)
                        {
                            go.transform.position = go.transform.position - (0.9f * m_Camera.transform.up);
                        }

                        break;
                    }
                case AssetTypes.Button:
                    {
                        // moving the asset a bit into dependencies to current camera view
                        var vectorCameraToObject = go.transform.position - m_Camera.transform.position;
                        var dot = Vector3.Dot(m_Camera.transform.right, vectorCameraToObject);
                        bool objectIsOnRightSide;
                        if (dot >= 0)
                            objectIsOnRightSide = true;
                        else
                            objectIsOnRightSide = false;

                        dot = Vector3.Dot(m_Camera.transform.up, vectorCameraToObject);
                        bool objectIsAboveCamera;
                        if (dot >= 0)
                            objectIsAboveCamera = true;
                        else
                            objectIsAboveCamera = false;


                        // Buttons always move 0.5 toward the view centre on both axes. For
                        // example, (-1, 0, 4) becomes (-0.5, -0.5, 4), because a zero up offset
                        // counts as above.
                        if (objectIsOnRightSide)
                        {
                            go.transform.position = go.transform.position - (0.5f * m_Camera.transform.right);
                        }
                        else
                        {
                            go.transform.position = go.transform.position + (0.5f * m_Camera.transform.right);
                        }

                        if (objectIsAboveCamera)
                        {
                            go.transform.position = go.transform.position - (0.5f * m_Camera.transform.up);
                        }
                        else
                        {
                            go.transform.position = go.transform.position + (0.5f * m_Camera.transform.up);
                        }

                        break;
                    }
            }
        }

        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// These are set in the inspector. The camera drives facing and nudging, and the mouse
        /// handler does the ray tests limited to m_RayCastLayers.
        /// </summary>
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private MouseHandler m_MouseHandler;
        [SerializeField] private LayerMask m_RayCastLayers;

        private PlacingSlot[] m_FixedSlots;  // Reserved Slots for the special Assets
        private PlacingSlot[] m_DynamicSlots; // Placing Slots for standard Assets

        #endregion Private Fields
    }
}
