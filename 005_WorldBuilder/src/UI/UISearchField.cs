using System;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A text field in a container; every change of its text is searched for.
    /// </summary>
    public class UISearchField : IUISearchField
    {
        public VisualElement Container { get; }
        public TextField TextField { get; }

        public event Action<string> OnSearch;

        public UISearchField(VisualElement container, TextField textField)
        {
            Container = container;
            TextField = textField;
            TextField.RegisterValueChangedCallback(evt => OnSearch?.Invoke(evt.newValue));
        }
    }
}
