using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A dropdown listing the assets of one type.
    /// </summary>
    public interface IUIAssetSelectionDropdownField
    {
        DropdownField DropdownField { get; }
        void SetValue(int index);
    }
}
