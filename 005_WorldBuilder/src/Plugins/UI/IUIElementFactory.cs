using System;
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.UI;

namespace WorldBuilder.Plugins.UI
{
    public interface IUIElementFactory
    {
        TextField CreateTextField(VisualElement parent, string labelText, TextFieldStyles styles = TextFieldStyles.Normal, string name = "", string tooltip = "");
        DropdownField CreateDropdownField(VisualElement parent, string labelText, List<string> entries, int startIndex, DropdownStyles styles = DropdownStyles.Normal, LabelStyles labelStyles = LabelStyles.Normal, string name = "", string tooltip = "");
        IUIAssetSelectionDropdownField CreateAssetSelectionDropdownField(VisualElement parent, AssetTypes assetType, string label, Guid selectedAssetId = default, Action<Asset> onSelectedCallback = null, bool createNoneEntry = false, string noneEntryLabel = "");
    }
}
