/*
 * Plain data saved as LocationData.json inside a location archive. It holds the names of the
 * archive's other entries, a skybox asset id, sun settings, the player start pose and a list of
 * signals. Every field carries an explicit JsonProperty name, so renaming a field in code does not
 * change its JSON key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Unity.Mathematics;
using UnityEngine;

namespace WorldBuilder.Core
{
    [Serializable]
    public class LocationData
    {
        public const string LOCATION_DATA_FILE_NAME = "LocationData.json";

        [JsonProperty("LocationName")] 
        public string LocationName;

        [JsonProperty("LocationFile")]
        public string LocationFile;

        [JsonProperty("LocationLogicFile")]
        public string LocationLogicFile;

        [JsonProperty("AssetExportListFile")]
        public string AssetExportListFile;
        
        [JsonProperty("AssetArchiveFile")]
        public string AssetArchiveFile;

        [JsonProperty("SkyboxAssetId")] 
        public string SkyboxAssetId = "c48b97c4-0f6c-4d07-be4a-4183588b6daa";
        
        [JsonProperty("SunData")]
        public SunData SunData = new SunData();

        [JsonProperty("StartPointData")] 
        public StartPointData StartPointData = new StartPointData();
        
        [JsonProperty("Signals")]
        public List<Signals.SignalBase> Signals = new List<Signals.SignalBase>();

        /// <summary>
        /// Json.NET uses this constructor when reading and then sets fields from the JSON, so keys
        /// missing from a file keep the initializer defaults.
        /// </summary>
        public LocationData()
        {
            
        }

        public LocationData(string locationName, string locationFile, string locationLogicFile, 
            string assetExportListFile, string assetArchiveFile)
        {
            this.LocationName = locationName;
            this.LocationFile = locationFile;
            this.LocationLogicFile = locationLogicFile;
            this.AssetExportListFile = assetExportListFile;
            this.AssetArchiveFile = assetArchiveFile;
        }

        /// <summary>
        /// Strings are immutable, but Signals, SunData and StartPointData end up shared with other,
        /// so changing one of them through either object changes both.
        /// </summary>
        public LocationData(LocationData other)
        {
            LocationName = other.LocationName;
            LocationFile = other.LocationFile;
            LocationLogicFile = other.LocationLogicFile;
            AssetExportListFile = other.AssetExportListFile;
            AssetArchiveFile = other.AssetArchiveFile;
            this.Signals = other.Signals;
            SkyboxAssetId = other.SkyboxAssetId;
            SunData = other.SunData;
            StartPointData = other.StartPointData;
        }
    }

    [Serializable]
    public class SunData
    {
        [JsonProperty("Color")] 
        public Color Color = Color.white;
        
        [JsonProperty("Intensity")] 
        public float Intensity = 1;

        [JsonProperty("YAngle")] 
        public float YAngle = -30;
        
        [JsonProperty("XAngle")] 
        public float XAngle = 50;
    }

    [Serializable]
    public class StartPointData
    {
        [JsonProperty("Position")]
        public float3 Position = Vector3.zero;
        
        [JsonProperty("Rotation")]
        public float3 Rotation = Vector3.zero;
    }
}
