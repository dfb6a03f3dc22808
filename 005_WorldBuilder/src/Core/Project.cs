/*
 * Holds one open project rooted at a folder: its locations (one .zip per location at the folder's
 * top level, plus a logic file), its exports (one subfolder each under Exports) and its publishing
 * targets (JSON kept inside the builder project settings). The constructor fills all three lists
 * from disk. After that, each add, rename or delete changes both the list and the files on disk.
 * Changes to exports and publishing targets set dirty flags, which stay set until a caller clears
 * them through the setters. Builder project settings are rewritten to builderProjectSettings.json
 * whenever a location loads successfully or the target list is saved.
 */
using Newtonsoft.Json;
using Daltavio.Processes;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using Scripts.Serialization;
using WorldBuilder.Settings;

namespace WorldBuilder.Core
{
    public class Project : IProject
    {
        #region Fields
        /// <summary>
        /// Last segment of the folder path as DirectoryInfo.Name gives it; for "C:/Worlds/Harbor"
        /// it is "Harbor".
        /// </summary>
        private string m_Name;
        private string m_Path;
        private BuilderProjectSettings m_BuilderProjectSettings;
        private SettingsSystem m_ProjectSettings;
        private List<Location> m_Locations = new List<Location>();
        private List<PublishingTarget> m_PublishingTargets = new List<PublishingTarget>();
        private List<Export> m_Exports = new List<Export>();
        /// <summary>
        /// Set true whenever the target list is reloaded or saved; only
        /// SetArePublishingTargetsDirty can clear it.
        /// </summary>
        private bool m_ArePublishingTargetsDirty;
        /// <summary>
        /// Set true by AddExport, DeleteExport and a refresh that finds the Exports folder; only
        /// SetAreExportsDirty can clear it.
        /// </summary>
        private bool m_AreExportsDirty;
        #endregion

        #region Properties

        public string Name => m_Name;
        public string Path => m_Path;
        public string AssetPath => System.IO.Path.Combine(Path, "Assets");
        public string ExportsPath => System.IO.Path.Combine(Path, "Exports");
        public string TestPath => System.IO.Path.Combine(Path, "Test");
        public string TempDirectoryPath => System.IO.Path.Combine(Path, "Temp");
        public ISettingsSystem ProjectSettings => m_ProjectSettings;
        public BuilderProjectSettings BuilderProjectSettings => m_BuilderProjectSettings;
        /// <summary>
        /// Returns the live list, so callers can change it directly, unlike PublishingTargets and
        /// Exports, which hand out a new array on each read.
        /// </summary>
        public List<Location> Locations => m_Locations;
        public PublishingTarget[] PublishingTargets => m_PublishingTargets.ToArray();
        public Export[] Exports => m_Exports.ToArray();
        public bool AreExportsDirty => m_AreExportsDirty;
        public bool ArePublishingTargetsDirty => m_ArePublishingTargetsDirty;
        public ILocation[] ILocations => m_Locations.ToArray<ILocation>();

        #endregion

        #region Constructors

        public Project(string path, SettingsSystem projectSettings, BuilderProjectSettings builderProjectSettings)
        {
            m_Path = path;
            m_ProjectSettings = projectSettings;
            m_BuilderProjectSettings = builderProjectSettings;
            m_Name = GetLastFolderName(path);

            // The publishing-target refresh reads m_BuilderProjectSettings, so that field has to
            // be assigned before these calls.
            RefreshLocationList();
            RefreshExportsList();
            RefreshPublishingTargetList();
        }
        #endregion

        #region Methods - Public

        /// <summary>
        /// Linear search returning the first location whose name matches exactly, or null when none
        /// does.
        /// </summary>
        public Location GetLocationByName(string name)
        {
            foreach (Location location in m_Locations)
            {
                if (location.Name == name)
                {
                    return location;
                }
            }
            return null;
        }

        /// <summary>
        /// Names must be unique among listed locations, compared case-sensitively; on a clash
        /// nothing is created. The new location is loaded at once, and true is returned as soon as
        /// loading starts, not when it ends.
        /// </summary>
        public bool TryCreateLocation(string name)
        {
            if (m_Locations.Find(x => x.Name == name) != null)
            {
                return false;
            }

            Location location = LocationCreator.CreateNewLocation(m_Path, name);
            m_Locations.Add(location);
            TryLoadLocation(location);

            return true;
        }

        /// <summary>
        /// Reads the location's zip in a process shown on the progress screen. Only if the read
        /// succeeds is the location given its data, made current, stored as LastOpenLocation and
        /// saved to settings. On failure nothing changes and onSucceeded is not called.
        /// </summary>
        public void TryLoadLocation(Location location, Action onSucceeded = null)
        {
            var loadLocationProcess = new DeserializeLocationProcess(location.LocationPath, false, true);

            loadLocationProcess.onFinished += (status) =>
            {
                if(status == Process.ProcessStatus.SUCCESS)
                {
                    // The data is set before the switch, so anything reacting to the switch sees it.
                    location.SetLocationData(loadLocationProcess.LocationDataResult);
                    LocationManager.ChangeCurrentLocation(location);
                    m_BuilderProjectSettings.LastOpenLocation = location.Name;
                    SaveBuilderProjectSettings();
                    onSucceeded?.Invoke();
                }

            };

            // Needs a ReferenceProvider in the scene; without one FindAnyObjectByType returns null
            // and this line throws.
            UnityEngine.Object.FindAnyObjectByType<ReferenceProvider>().ProgressScreen.Show(loadLocationProcess);
            loadLocationProcess.Start();
        }

        /// <summary>
        /// Refuses a null location, an empty name or a name already in use, returning false. The
        /// zip is moved to a path built from the new name, and the logic file too if present. The
        /// location-data entry inside the zip is then rewritten so its stored name and logic file
        /// name match. The old Location object is dropped and a new one appended, so the renamed
        /// location moves to the end of the list.
        /// </summary>
        public bool TryRenameLocation(Location location, string newName)
        {
            if (location == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(newName))
            {
                return false;
            }

            if (m_Locations.Find(x => x.Name == newName) != null)
            {
                return false;
            }
            // The copied data gets the new name and logic file name before anything is written,
            // since this copy is what goes into the zip below.
            Location newLocation = new Location(Path, newName);
            LocationData newData = new LocationData(location.LocationData);
            newData.LocationName = newLocation.Name;
            newData.LocationLogicFile = newLocation.LogicFileName;
            newLocation.SetLocationData(newData);
            // Without the zip there is nothing to rename, so false is returned before any file is
            // touched.
            if (File.Exists(location.LocationPath))
            {
                File.Move(location.LocationPath, newLocation.LocationPath);
            }
            else
            {
                return false;
            }
            if (File.Exists(location.LogicPath))
            {
                File.Move(location.LogicPath, newLocation.LogicPath);
            }
            using (ZipArchive archive = ZipFile.Open(newLocation.LocationPath, ZipArchiveMode.Update))
            {
                // The old entry is deleted first because ZipArchive would otherwise keep two
                // entries under the same name.
                var oldEntryData = archive.GetEntry(LocationData.LOCATION_DATA_FILE_NAME);
                oldEntryData?.Delete();

                // Uses the settings from CreateJsonSerializerSettings, which carry the value
                // converters and the contract resolver used for location data.
                string updatedLocationDataJson = JsonConvert.SerializeObject(newData, Formatting.Indented, CreateJsonSerializerSettings());
                var entry = archive.CreateEntry(LocationData.LOCATION_DATA_FILE_NAME);
                using (var streamToWriteTo = new MemoryStream())
                {
                    var data = System.Text.Encoding.UTF8.GetBytes(updatedLocationDataJson);
                    streamToWriteTo.Write(data, 0, data.Length);
                    // Rewinds the stream; after Write the position is at the end, and CopyTo would
                    // copy nothing.
                    streamToWriteTo.Seek(0, SeekOrigin.Begin);
                    using (var stream = entry.Open())
                    {
                        streamToWriteTo.CopyTo(stream);
                    }
                }
            }

            m_Locations.Remove(location);
            m_Locations.Add(newLocation);

            return true;
        }

        /// <summary>
        /// Removes the location from the list and deletes its logic file and zip where they exist;
        /// a null location is ignored. LocationManager is not consulted, so the current location
        /// can be deleted too.
        /// </summary>
        public void DeleteLocation(Location location)
        {
            if (location == null)
            {
                return;
            }

            m_Locations.Remove(location);
            if (File.Exists(location.LogicPath))
            {
                File.Delete(location.LogicPath);
            }
            if (File.Exists(location.LocationPath))
            {
                File.Delete(location.LocationPath);
            }
        }

        /// <summary>
        /// A null export is ignored.
        /// </summary>
        public void AddExport(Export export)
        {
            if (export == null)
            {
                return;
            }

            // An export made again under the same name replaces the one listed for its folder.
            m_Exports.RemoveAll(x => x.ExportPath == export.ExportPath);
            m_Exports.Add(export);
            m_AreExportsDirty = true;
        }

        /// <summary>
        /// A null export is ignored; otherwise the export's folder is deleted with everything in
        /// it.
        /// </summary>
        public void DeleteExport(Export export)
        {
            if (export == null)
            {
                return;
            }

            m_Exports.Remove(export);
            if (Directory.Exists(export.ExportPath))
            {
                Directory.Delete(export.ExportPath, true);
            }

            m_AreExportsDirty = true;
        }

        /// <summary>
        /// Stores the whole target list as one JSON string inside the builder project settings and
        /// writes the settings file. TypeNameHandling.Auto adds a $type for each target whose
        /// runtime type differs from PublishingTarget, so subclasses come back as their own type.
        /// RefreshPublishingTargetList must read with the same setting.
        /// </summary>
        public void SavePublishingTargetList()
        {
            var jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
            jsonSerializerSettings.ObjectCreationHandling = ObjectCreationHandling.Auto;

            m_BuilderProjectSettings.PublishingTargetsJson = JsonConvert.SerializeObject(m_PublishingTargets, jsonSerializerSettings);
            SaveBuilderProjectSettings();

            m_ArePublishingTargetsDirty = true;
        }

        public void AddPublishingTarget(PublishingTarget target)
        {
            if (target == null)
            {
                return;
            }
            // Every add or delete saves the full list at once, keeping the settings file in step
            // with the list.
            m_PublishingTargets.Add(target);
            SavePublishingTargetList();
        }

        public void DeletePublishingTarget(PublishingTarget target)
        {
            if (target == null)
            {
                return;
            }
            m_PublishingTargets.Remove(target);
            SavePublishingTargetList();
        }

        public void SetArePublishingTargetsDirty(bool arePublishingTargetsDirty)
        {
            m_ArePublishingTargetsDirty = arePublishingTargetsDirty;
        }

        public void SetAreExportsDirty(bool areExportsDirty)
        {
            m_AreExportsDirty = areExportsDirty;
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// Each top-level .zip becomes a Location named after the file, so Harbor.zip gives
        /// "Harbor"; subfolders are not searched. The list is not cleared first; it is only called
        /// from the constructor, on an empty list.
        /// </summary>
        private void RefreshLocationList()
        {
            string[] filePaths = Directory.GetFiles(m_Path, "*.zip", SearchOption.TopDirectoryOnly);
            foreach (string path in filePaths)
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(path);
                Location location = new Location(m_Path, name);
                m_Locations.Add(location);
            }
        }

        /// <summary>
        /// Each direct subfolder of Exports becomes an Export; a folder whose Export constructor
        /// throws is skipped without notice. When the Exports folder is missing, the list stays
        /// empty and the dirty flag keeps its value.
        /// </summary>
        private void RefreshExportsList()
        {
            m_Exports.Clear();
            if (!Directory.Exists(ExportsPath))
            {
                return;
            }

            string[] exportPaths = Directory.GetDirectories(ExportsPath);
            foreach (string exportPath in exportPaths)
            {
                try
                {
                    Export export = new Export(exportPath);
                    m_Exports.Add(export);
                }
                catch (Exception)
                {
                }
            }
            m_AreExportsDirty = true;
        }

        private void RefreshPublishingTargetList()
        {
            m_PublishingTargets.Clear();

            var jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
            jsonSerializerSettings.ObjectCreationHandling = ObjectCreationHandling.Auto;
            // A target whose plugin is not installed can't be read; it is left out of the list.
            jsonSerializerSettings.Error = (sender, args) => args.ErrorContext.Handled = args.CurrentObject is List<PublishingTarget>;

            string publishingTargetsJson = m_BuilderProjectSettings.PublishingTargetsJson;
            // An empty or null string leaves the list empty after the Clear above.
            if (!string.IsNullOrEmpty(publishingTargetsJson))
            {
                m_PublishingTargets = JsonConvert.DeserializeObject<List<PublishingTarget>>(publishingTargetsJson, jsonSerializerSettings);
            }


            m_ArePublishingTargetsDirty = true;

        }

        private string GetLastFolderName(string path)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            return directoryInfo.Name;
        }

        /// <summary>
        /// Serialized with default settings; the publishing targets go in as the already-built
        /// PublishingTargetsJson string, so their type names survive. The old file is deleted
        /// before the new text is written.
        /// </summary>
        private void SaveBuilderProjectSettings()
        {
            var projectSettingsAssetPath = System.IO.Path.Combine(Path, "builderProjectSettings.json");
            var settingsSystemJsonString = JsonConvert.SerializeObject(m_BuilderProjectSettings);

            if (File.Exists(projectSettingsAssetPath))
            {
                File.Delete(projectSettingsAssetPath);
            }
            File.WriteAllText(projectSettingsAssetPath, settingsSystemJsonString);
        }

        /// <summary>
        /// Builds a new settings object on each call for the location data inside a zip. It adds
        /// type names where needed, indented output, the JsonPropertyOnlyContractResolver, and the
        /// Float3, Color, Vector4, Vector3 and DataComponentBase converters.
        /// </summary>
        private JsonSerializerSettings CreateJsonSerializerSettings()
        {

            var jsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ObjectCreationHandling = ObjectCreationHandling.Auto,
                ContractResolver = new JsonPropertyOnlyContractResolver(),
                Formatting = Formatting.Indented
            };
            jsonSettings.Converters.Add(new Float3Converter());
            jsonSettings.Converters.Add(new ColorConverter());
            jsonSettings.Converters.Add(new Vector4Converter());
            jsonSettings.Converters.Add(new Vector3Converter());
            jsonSettings.Converters.Add(new DataComponentBaseConverter());
            return jsonSettings;
        }
        #endregion
    }
}
