using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// A colour swatch that opens the colour picker.
/// </summary>
public interface IUIColorField
{
    VisualElement Root { get; }

    void SetColorPickerWindowOffset(Vector2 offset);

    void ChangeColor(Color color);

    Color GetColor();
}
