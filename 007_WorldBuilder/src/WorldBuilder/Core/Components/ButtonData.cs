namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// Marks the object as a button of the location.
    /// </summary>
    public class ButtonData : DataComponentBase
    {
    }
}
