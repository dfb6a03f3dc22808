namespace WorldBuilder.Parameter
{
    /// <summary>
    /// Global runtime flags, such as whether test mode runs.
    /// </summary>
    public interface IParameterSystem
    {
        void WriteBool(string key, bool value);
    }
}
