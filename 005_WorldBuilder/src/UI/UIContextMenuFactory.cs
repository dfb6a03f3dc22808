using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds context menus that open on a right click on their root.
    /// </summary>
    public class UIContextMenuFactory
    {
        public IUIContextMenu CreateContextMenu(VisualElement root)
        {
            return new UIContextMenu(root);
        }
    }
}
