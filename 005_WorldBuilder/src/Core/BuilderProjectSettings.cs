namespace WorldBuilder.Core
{
    /// <summary>
    /// The builder's own settings of a project, kept in builderProjectSettings.json.
    /// </summary>
    public class BuilderProjectSettings
    {
        public string LastOpenLocation { get; set; }
        public string PublishingTargetsJson { get; set; }
        public string[] WizardsToRunAtOpen { get; set; }
    }
}
