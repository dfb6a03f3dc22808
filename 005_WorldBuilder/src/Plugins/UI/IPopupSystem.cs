using System;
using UnityEngine.UIElements;

namespace WorldBuilder.Plugins.UI
{
    public interface IPopupSystem
    {
        VisualElement ShowYesNoPopup(string title, string message, Action onYes, Action onNo = null);
    }
}
