using System.Collections;
using System.IO;
using System.IO.Compression;
using Daltavio.Processes;
using Newtonsoft.Json;

namespace WorldBuilder.Core
{
    /// <summary>
    /// Reads LocationData.json from a location's zip with the settings that wrote it; fails on a
    /// missing or unreadable file (an exception fails the process).
    /// </summary>
    public class DeserializeLocationProcess : Process
    {
        #region Fields
        private readonly string m_LocationPath;
        private LocationData m_LocationDataResult;
        #endregion

        #region Properties
        public LocationData LocationDataResult => m_LocationDataResult;
        #endregion

        #region Constructors
        public DeserializeLocationProcess(string locationPath, bool loadObjects, bool loadData) : base("Load location")
        {
            m_LocationPath = locationPath;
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
            using (ZipArchive archive = ZipFile.OpenRead(m_LocationPath))
            using (StreamReader reader = new StreamReader(archive.GetEntry(LocationData.LOCATION_DATA_FILE_NAME).Open()))
            {
                m_LocationDataResult = JsonConvert.DeserializeObject<LocationData>(reader.ReadToEnd(), LocationCreator.CreateJsonSerializerSettings());
            }
            if (m_LocationDataResult == null)
            {
                m_Status = ProcessStatus.Failed;
            }
            yield return null;
        }
        #endregion
    }
}
