namespace WorldBuilder.UI
{
    /// <summary>
    /// A tile that can be selected, alone or in a group of tiles.
    /// </summary>
    public interface IUISelectionEntry
    {
        bool IsSelected { get; }
    }
}
