namespace Worldbuilder.UI
{
    /// <summary>
    /// Moves an item from one table to another by dragging it.
    /// </summary>
    public interface IUITableDragAndDropManipulator
    {
    }
}
