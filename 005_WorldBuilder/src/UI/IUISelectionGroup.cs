namespace WorldBuilder.UI
{
    /// <summary>
    /// Entries of which at most one is selected.
    /// </summary>
    public interface IUISelectionGroup
    {
    }
}
