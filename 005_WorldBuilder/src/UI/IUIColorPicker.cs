using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The window in which a colour is picked for a colour field.
    /// </summary>
    public interface IUIColorPicker
    {
        /// <summary>Opens the window on the given colour.</summary>
        void Show(Color color);

        /// <summary>The field that receives the picked colour.</summary>
        void SetExternalColorField(IUIColorField colorField);

        void SetWindowOffset(Vector2 offset);

        void SetParent(VisualElement parent);
    }
}
