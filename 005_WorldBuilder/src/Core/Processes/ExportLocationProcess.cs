/*
 * Exports one location into the export folder. It copies the location file there and fills a VRML
 * template with the project and location names and, when enabled, the multiuser settings, then
 * writes it as "<location name>.vrml". It then reopens the copied file as a zip archive and reads
 * its location data and asset export list entries. From these it builds a separate asset archive
 * in the temporary cache and stores that archive back inside the copied file. Progress is reported
 * at 0.1, 0.2 and 0.3, each followed by a one-frame yield.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Daltavio.Processes;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using WorldBuilder.Core;
using WorldBuilder.Core.Vrml;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.Serialization;
using WorldBuilder.Publishing;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace WorldBuilder.Core.Processes
{
    public class ExportLocationProcess : Process
    {
        private IReferenceProvider m_ReferenceProvider;
        private Export m_Export;
        private Location m_Location;

        public ExportLocationProcess(IReferenceProvider referenceProvider, Export export, Location location) 
            : base()
        {
            m_ReferenceProvider = referenceProvider;
            m_Export = export;
            m_Location = location;
        }

        protected override IEnumerator ProcessFunc()
        {
            // The copy overwrites any earlier export of this location; every later step changes
            // only this copy, never the file at m_Location.LocationPath.
            string locationExportPath = Path.Combine(m_Export.ExportPath, m_Location.LocationFileName);
            File.Copy(m_Location.LocationPath, locationExportPath, true);

            ChangeProgress(0.1f);
            yield return null;

            // InsertData replaces placeholders in this template by their exact text. The
            // "world-builder-loader" path matches the loader bundle that ExportWorldProcess copies
            // into the same export folder.
            string vrml = @"<VRML version=""1.0"">
  <Player>
    <PlayerID>0</PlayerID>
    <Version min=""1.0"" max=""999.0"" />
    <SupportedPlatforms>
      <OS>Windows</OS>
    </SupportedPlatforms>
  </Player>
  <CreatorInfo>
    <UUID>%CREATOR_UUID%</UUID>
    <LegalNotice type=""Text"">%CREATOR_LEAGAL_NOTICE%</LegalNotice>
    <Copyright>%CREATOR_COPYRIGHT%</Copyright>
  </CreatorInfo>
  <Portal>
    <Domain>%DOMAIN%</Domain>
    <SceneContainerPath>%DOMAIN%/world-builder-loader</SceneContainerPath>
    <LoadObject>Assets/Scenes/WorldLoader.unity</LoadObject>
    <Flags>
      <LoadMode isMain=""True"">Replace</LoadMode>
      <TransitionMode>None</TransitionMode>
      <UseDefaultRig>Enabled</UseDefaultRig>
      <MultiuserMode>Disabled</MultiuserMode>
      <Display>
        <Mode>All</Mode>
        <RecommendedMode>VR</RecommendedMode>
      </Display>
    </Flags>
    <Params>
        <Param name=""location_path"">%DOMAIN%/%LOCATION_FILE_NAME%</Param>
        <Param name=""multiuser_address"">%MULTIUSER_ADDRESS%</Param>
        <Param name=""multiuser_port"">%MULTIUSER_PORT%</Param>
    </Params>
  </Portal>
  <UserIdentification>
    <MinAvatarLevel>Invisible</MinAvatarLevel>
    <AccessRequirements>
      <Age min=""0"" max=""999"" />
    </AccessRequirements>
  </UserIdentification>
  <MetaInfos>
    <Name visibile=""True"" color=""#FFFFFF"">%NAME%</Name>
    <Description>%DESCRIPTION%</Description>
  </MetaInfos>
</VRML>";
            // The display name joins project and location with " - ", so project "Town" and
            // location "Harbor" give "Town - Harbor".
            vrml = VrmlGenerator.InsertData(vrml, "%NAME%", m_Export.ProjectName + " - " + m_Location.Name);
            vrml = VrmlGenerator.InsertData(vrml, "%LOCATION_FILE_NAME%", m_Location.LocationFileName);
            // The multiuser values come from the current project's settings, with defaults of
            // false, an empty address and port 8080. The mode is switched by replacing the whole
            // "<MultiuserMode>Disabled</MultiuserMode>" text, so the template must keep that exact
            // string for the switch to work.
            if(m_ReferenceProvider.Project.ProjectSettings.ReadBool("MultiuserEnable", false))
            {
                vrml = VrmlGenerator.InsertData(vrml, "<MultiuserMode>Disabled</MultiuserMode>", "<MultiuserMode>Enabled</MultiuserMode>");

                string multiuserAddress = m_ReferenceProvider.Project.ProjectSettings.ReadString("MultiuserAddress", "");
                vrml = VrmlGenerator.InsertData(vrml, "%MULTIUSER_ADDRESS%", multiuserAddress);

                int multiuserPort = m_ReferenceProvider.Project.ProjectSettings.ReadInt("MultiuserPort", 8080);
                vrml = VrmlGenerator.InsertData(vrml, "%MULTIUSER_PORT%", multiuserPort.ToString());
            }

            // The VRML file takes the location's Name, while the archive copy keeps
            // LocationFileName, and both sit side by side in ExportPath.
            File.WriteAllText(Path.Combine(m_Export.ExportPath, m_Location.Name + ".vrml"), vrml);

            ChangeProgress(0.2f);
            yield return null;

            ChangeProgress(0.3f);
            yield return null;

            // Update mode lets the copied archive be read and added to in place; the changes are
            // written to disk when the using block disposes the archive.
            using (var archive = ZipFile.Open(locationExportPath, ZipArchiveMode.Update))
            {
                var locationEntry = archive.GetEntry(LocationData.LOCATION_DATA_FILE_NAME);
                // A missing entry gives null here, which only logs an error; the process still
                // runs to its end.
                var locationData = GetDeserializedObjectFromJsonZipArchiveEntry<LocationData>(locationEntry);

                if (locationData != null)
                {
                    // The name of the asset list entry comes from the location data itself. If no
                    // entry has that name, the list is null and the asset archive step is skipped
                    // without a log.
                    var exportAssetRegistryEntry = archive.GetEntry(locationData.AssetExportListFile);
                    var exportAssetRegistry = GetDeserializedObjectFromJsonZipArchiveEntry<AssetExportList>(exportAssetRegistryEntry);

                    if (exportAssetRegistry != null)
                    {
                        // The location name is joined directly to the archive file name, so
                        // "Harbor" with "assets.zip" gives "Harborassets.zip" in the cache folder.
                        // Any leftover file is deleted first because Create mode fails on an
                        // existing file.
                        string tempAssetArchivePath = Path.Combine(Application.temporaryCachePath, m_Location.Name + locationData.AssetArchiveFile);
                        if (System.IO.File.Exists(tempAssetArchivePath))
                        {
                            System.IO.File.Delete(tempAssetArchivePath);
                        }

                        // The inner using must close the asset archive before it is added below,
                        // so that its zip directory is written and the file is released.
                        using (var assetArchive = ZipFile.Open(tempAssetArchivePath, ZipArchiveMode.Create))
                        {
                            LocationSerializer.AddAssetsToLocationFile(exportAssetRegistry, assetArchive);
                        }

                        // The finished asset archive is stored as a nested entry under the name
                        // given by the location data, and then its temporary file is removed.
                        archive.CreateEntryFromFile(tempAssetArchivePath, locationData.AssetArchiveFile);
                        File.Delete(tempAssetArchivePath);
                    }
                }
                else
                {
                    Debug.LogError("Location Data serialization failed");
                }
            }
        }

        /// <summary>
        /// Reads the whole entry as text and deserializes it with CreateJsonSerializerSettings. A
        /// null entry returns null, and exceptions thrown by JsonConvert are not caught here.
        /// </summary>
        private T GetDeserializedObjectFromJsonZipArchiveEntry<T>(ZipArchiveEntry entry) where T : class
        {
            T deserializedObj = null;

            if (entry != null)
            {
                string json;
                using (StreamReader reader = new StreamReader(entry.Open()))
                {
                    json = reader.ReadToEnd();
                }

                deserializedObj = JsonConvert.DeserializeObject<T>(json, CreateJsonSerializerSettings());
            }

            return deserializedObj;
        }

        /// <summary>
        /// With TypeNameHandling.Auto, $type hints written into the JSON are honoured, so
        /// polymorphic members come back as their concrete types. The contract resolver and the
        /// converters for vectors, colours and data components shape how those members are read,
        /// while Indented formatting affects only writing.
        /// </summary>
        private JsonSerializerSettings CreateJsonSerializerSettings()
        {
            var serializerSettings = new JsonSerializerSettings();
            serializerSettings.TypeNameHandling = TypeNameHandling.Auto;
            serializerSettings.ObjectCreationHandling = ObjectCreationHandling.Auto;
            serializerSettings.ContractResolver = new JsonPropertyOnlyContractResolver();
            serializerSettings.Formatting = Formatting.Indented;
            serializerSettings.Converters.Add(new Scripts.Serialization.Float3Converter());
            serializerSettings.Converters.Add(new Scripts.Serialization.ColorConverter());
            serializerSettings.Converters.Add(new Scripts.Serialization.Vector4Converter());
            serializerSettings.Converters.Add(new Scripts.Serialization.Vector3Converter());
            serializerSettings.Converters.Add(new Scripts.Serialization.DataComponentBaseConverter());
            return serializerSettings;
        }
    }
}
