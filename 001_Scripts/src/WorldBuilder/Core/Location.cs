/*
 * Location identifies one location in a project by its name and project directory. From these it
 * derives the archive path (name plus .zip) and the logic file path (name plus .wbl), and it holds
 * the LocationData that describes the location's contents. LocationCreator creates a location on
 * disk: it builds the Location, which fills in default entry names, then writes a new zip
 * containing the serialized LocationData and an empty JSON array as the location file.
 * CreateJsonSerializerSettings supplies the settings used for that write, including the custom
 * converters for vectors, colors and data components.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace WorldBuilder.Core
{
    public class Location : ILocation
    {
        public const string LOCATION_FILE_ENDING = ".zip";
        public const string LOCATION_LOGIC_FILE_ENDING = ".wbl";

        public string Name => name;
        
        public string ProjectPath => projectPath;
        
        public string LocationFileName => name + LOCATION_FILE_ENDING;
        
        /// <summary>
        /// With projectPath "/Projects/Demo" and name "Forest", this gives
        /// "/Projects/Demo/Forest.zip", and LogicPath gives "/Projects/Demo/Forest.wbl".
        /// </summary>
        public string LocationPath =>
            System.IO.Path.Combine(projectPath, LocationFileName);

        public string LogicFileName => name + LOCATION_LOGIC_FILE_ENDING;

        public string LogicPath =>
            System.IO.Path.Combine(projectPath, LogicFileName);
        
        public string GetTempPath()
        {
            // A per-location scratch folder under Unity's temporary cache, created on first
            // request and reused afterwards.
            string out_path = System.IO.Path.Combine(Application.temporaryCachePath, Name);

            if (!Directory.Exists(out_path))
            {
                Directory.CreateDirectory(out_path);
            }
            
            return out_path;
        }
        
        public LocationData LocationData => m_LocationData;
        
        private string projectPath;
        private string name;

        private LocationData m_LocationData;

        public Location(string projectPath, string name)
        {
            this.projectPath = projectPath;
            this.name = name;
            
            // name must already be assigned here because LogicFileName reads it; the logic entry
            // follows the location name, while the other entry names are fixed.
            m_LocationData = new LocationData(name, "Location.json", LogicFileName, 
                "AssetExportList.json", "AssetArchive.zip");
        }

        /// <summary>
        /// Replaces the whole data object. The derived paths still come from the name given at
        /// construction, not from the new data's LocationName.
        /// </summary>
        public void SetLocationData(LocationData locationData)
        {
            m_LocationData = locationData;
        }
    }

    public static class LocationCreator
    {
        public static Location CreateNewLocation(string projectPath, string name)
        {
            Location location = new Location(projectPath, name);

            // Create mode makes a new archive file; ZipFile.Open throws an IOException if a file
            // already exists at LocationPath.
            using (ZipArchive archive = ZipFile.Open(location.LocationPath, ZipArchiveMode.Create))
            {
                string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(location.LocationData,
                    Newtonsoft.Json.Formatting.Indented, CreateJsonSerializerSettings());
          
                var locationDataEntry = archive.CreateEntry(LocationData.LOCATION_DATA_FILE_NAME);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    byte[] locationDataBytes = System.Text.Encoding.UTF8.GetBytes(jsonString);
                    memoryStream.Write(locationDataBytes, 0, locationDataBytes.Length);
                    // Rewinds to the start so CopyTo reads the bytes just written; without this
                    // the entry would be empty.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                
                    using (Stream compressedStream = locationDataEntry.Open())
                    {
                        memoryStream.CopyTo(compressedStream);
                    }
                }
                
                var locationAssetArchive = archive.CreateEntry(location.LocationData.LocationFile);
              
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The location file entry starts as the empty JSON array "[]".
                    byte[] locationFileBytes = System.Text.Encoding.UTF8.GetBytes("[]");
                    memoryStream.Write(locationFileBytes, 0, locationFileBytes.Length);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                
                    using (Stream compressedStream = locationAssetArchive.Open())
                    {
                        memoryStream.CopyTo(compressedStream);
                    }
                }
            }
            
            return location;
        }

        public static Newtonsoft.Json.JsonSerializerSettings CreateJsonSerializerSettings()
        {
            // TypeNameHandling.Auto adds "$type" only where a value's runtime type differs from
            // its declared type, such as subclasses stored in the Signals list.
            var jsonSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
            {
                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
                ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Auto,
                ContractResolver = new JsonPropertyOnlyContractResolver(),
                Formatting = Newtonsoft.Json.Formatting.Indented,
            };
            
            // These converters cover the value types and components found in LocationData;
            // MaterialConverter and WBMaterialConverter are not added here.
            jsonSerializerSettings.Converters.Add(new Scripts.Serialization.Float3Converter());
            jsonSerializerSettings.Converters.Add(new Scripts.Serialization.ColorConverter());
            jsonSerializerSettings.Converters.Add(new Scripts.Serialization.Vector4Converter());
            jsonSerializerSettings.Converters.Add(new Scripts.Serialization.Vector3Converter());
            jsonSerializerSettings.Converters.Add(new Scripts.Serialization.DataComponentBaseConverter());

            return jsonSerializerSettings;
        }
    }
}
