namespace WorldBuilder.UI
{
    /// <summary>
    /// One tag.
    /// </summary>
    public interface IUITag
    {
    }
}
