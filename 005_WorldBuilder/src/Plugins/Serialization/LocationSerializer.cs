using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;

namespace WorldBuilder.Plugins.Serialization
{
    /// <summary>
    /// Writes a location into its zip and creates its objects from it. The location's file
    /// (Location.json) lists its objects, each as the list of its data components; both files are
    /// written with the settings that LocationData.json was created with.
    /// </summary>
    public static class LocationSerializer
    {
        #region Static Methods
        /// <summary>
        /// Replaces LocationData.json and the location's file in its zip with the location's data
        /// and the objects that the object manager holds.
        /// </summary>
        public static void SaveLocation(Location location)
        {
            JsonSerializerSettings settings = LocationCreator.CreateJsonSerializerSettings();
            string locationDataJson = JsonConvert.SerializeObject(location.LocationData, settings);
            List<DataComponentBase[]> objects = ObjectManager.Instance.Objects
                .Select(x => x.gameObject.GetComponents<DataComponentBase>())
                .ToList();
            string locationJson = JsonConvert.SerializeObject(objects, settings);

            using (ZipArchive archive = ZipFile.Open(location.LocationPath, ZipArchiveMode.Update))
            {
                WriteEntry(archive, LocationData.LOCATION_DATA_FILE_NAME, locationDataJson);
                WriteEntry(archive, location.LocationData.LocationFile, locationJson);
            }
        }

        /// <summary>
        /// Packs the files of each listed asset that the open project keeps in its Assets folder
        /// into the archive, under the asset's id.
        /// </summary>
        public static void AddAssetsToLocationFile(AssetExportList assetExportList, ZipArchive archive)
        {
            foreach (string assetId in assetExportList.Assets)
            {
                string assetFolder = Path.Combine(ProjectManager.CurrentProject.AssetPath, assetId);
                if (!Directory.Exists(assetFolder))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(assetFolder, "*", SearchOption.AllDirectories))
                {
                    archive.CreateEntryFromFile(file, assetId + "/" + Path.GetRelativePath(assetFolder, file).Replace('\\', '/'));
                }
            }
        }

        /// <summary>
        /// Creates one game object for each object of a location's file, adds its data components
        /// with their saved values, and registers it with the object manager.
        /// </summary>
        public static List<GameObject> CreateObjects(string locationJson)
        {
            var createdObjects = new List<GameObject>();
            var savedObjects = JsonConvert.DeserializeObject<List<DataComponentBase[]>>(locationJson, LocationCreator.CreateJsonSerializerSettings());
            foreach (DataComponentBase[] savedComponents in savedObjects)
            {
                var gameObject = new GameObject("Object");
                // All components are added before any takes its values, so that a hidden object's
                // components are all awake.
                var components = savedComponents
                    .Select(x => (DataComponentBase)gameObject.AddComponent(x.GetType()))
                    .ToList();
                for (int i = 0; i < components.Count; i++)
                {
                    components[i].LoadFrom(savedComponents[i]);
                }

                ObjectIdentifierData objectIdentifierData = gameObject.GetComponent<ObjectIdentifierData>();
                if (objectIdentifierData != null)
                {
                    ObjectManager.Instance?.RegisterObject(objectIdentifierData);
                }
                createdObjects.Add(gameObject);
            }
            return createdObjects;
        }
        #endregion

        #region Static Methods - Private
        /// <summary>
        /// A zip may hold several entries of one name, so the old one is deleted first.
        /// </summary>
        private static void WriteEntry(ZipArchive archive, string entryName, string text)
        {
            archive.GetEntry(entryName)?.Delete();
            ZipArchiveEntry entry = archive.CreateEntry(entryName);
            using (var writer = new StreamWriter(entry.Open()))
            {
                writer.Write(text);
            }
        }
        #endregion
    }
}
