/*
 * Runs as a coroutine process. After the file check it opens the zip once and reads the data
 * entry. Only when objects are to be made does it also read the entry that data names. It then
 * closes the zip before touching the scene. LocationDataResult is filled even when no objects are
 * created, so callers can read a location's data alone.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using Daltavio.Processes;
using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Core.Components;
using WorldBuilder.Plugins.Serialization;

namespace WorldBuilder.Core
{
    /// <summary>
    /// Reads LocationData.json from a location's zip with the settings that wrote it and, when
    /// asked, creates the location's objects from its file, in place of the objects of the
    /// location before unless additive, and applies the location's sun and start point; fails on
    /// a missing or unreadable file (an exception fails the process).
    /// </summary>
    public class DeserializeLocationProcess : Process
    {
        #region Fields
        private readonly string m_LocationPath;
        private readonly bool m_Additive;
        private readonly bool m_CreateObjects;
        private LocationData m_LocationDataResult;
        #endregion

        #region Properties
        public LocationData LocationDataResult => m_LocationDataResult;
        #endregion

        #region Constructors
        public DeserializeLocationProcess(string locationPath, bool additive, bool createObjects) : base("Load location")
        {
            m_LocationPath = locationPath;
            m_Additive = additive;
            m_CreateObjects = createObjects;
        }
        #endregion

        #region Methods - Protected
        protected override IEnumerator ProcessFunc()
        {
            if (!File.Exists(m_LocationPath))
            {
                m_Status = ProcessStatus.Failed;
                yield break;
            }
            // Declared outside the using block so the object JSON outlives the zip; it stays null
            // when objects are not created.
            string locationJson = null;
            using (ZipArchive archive = ZipFile.OpenRead(m_LocationPath))
            {
                using (StreamReader reader = new StreamReader(archive.GetEntry(LocationData.LOCATION_DATA_FILE_NAME).Open()))
                {
                    // A file whose JSON is just null gives a null result, which the check below
                    // turns into a failure.
                    m_LocationDataResult = JsonConvert.DeserializeObject<LocationData>(reader.ReadToEnd(), LocationCreator.CreateJsonSerializerSettings());
                }
                if (m_LocationDataResult != null && m_CreateObjects)
                {
                    // LocationFile names the entry that holds the objects, so the data entry must
                    // be read first.
                    using (StreamReader reader = new StreamReader(archive.GetEntry(m_LocationDataResult.LocationFile).Open()))
                    {
                        locationJson = reader.ReadToEnd();
                    }
                }
            }
            if (m_LocationDataResult == null)
            {
                m_Status = ProcessStatus.Failed;
                yield break;
            }
            if (m_CreateObjects)
            {
                // Clearing first keeps the old location's objects out; an additive load keeps them
                // and adds the new ones beside them.
                if (!m_Additive)
                {
                    ObjectManager.Instance?.DestroyAllObjects();
                }
                LocationSerializer.CreateObjects(locationJson);
                // Runs after the objects are created; when no sun or start point exists, that step
                // is skipped.
                Object.FindAnyObjectByType<SunComponent>()?.ApplyLocationSunData(m_LocationDataResult.SunData);
                Object.FindAnyObjectByType<StartPointComponent>()?.SetStartPoint(m_LocationDataResult.StartPointData);
            }
            // Waits one frame before the process finishes.
            yield return null;
        }
        #endregion
    }
}
