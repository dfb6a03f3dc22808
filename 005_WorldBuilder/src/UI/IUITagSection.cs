namespace WorldBuilder.UI
{
    /// <summary>
    /// The tags of an object, with a text field to add more.
    /// </summary>
    public interface IUITagSection
    {
    }
}
