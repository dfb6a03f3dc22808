namespace WorldBuilder.UI
{
    /// <summary>
    /// A dropdown listing the scene's objects that have a component of one type.
    /// </summary>
    public interface IUIObjectSelectionDropdownField
    {
    }
}
