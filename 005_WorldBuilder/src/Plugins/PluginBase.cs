namespace WorldBuilder.Plugins
{
    /// <summary>
    /// A plugin of the builder. The plugin provider makes one of each plugin class it finds and
    /// runs its setup.
    /// </summary>
    public abstract class PluginBase
    {
        #region Properties
        public virtual PluginFeatureFlags Features => PluginFeatureFlags.None;
        public IReferenceProvider ReferenceProvider { get; private set; }
        #endregion

        #region Methods - Public
        public void Setup(IReferenceProvider referenceProvider)
        {
            ReferenceProvider = referenceProvider;
            CreateSetupProcess();
        }

        public virtual void CreateSetupProcess()
        {
        }
        #endregion
    }
}
