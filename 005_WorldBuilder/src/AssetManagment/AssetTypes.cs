namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The kinds of assets. AssetTypeSettings gives the file endings each kind takes.
    /// </summary>
    public enum AssetTypes
    {
        Empty,
        /// <summary>3D models.</summary>
        Prefabs,
        Lights,
        TextAnnotation,
        TriggerZone,
        SnapField,
        Button,
        TextFiles,
        Images,
        ImageCollection,
        Audio,
        Videos,
        Materials,
        Readme,
        NameAnnotation,
        Script,
        /// <summary>A film, or an image sequence.</summary>
        Mov,
        List
    }
}
