namespace WorldBuilder.Core
{
    /// <summary>
    /// One entry of the projects list in projects.json.
    /// </summary>
    [System.Serializable]
    public class ProjectData
    {
        public string name;
        public string path;
        public string lastChangeDate;
    }
}
