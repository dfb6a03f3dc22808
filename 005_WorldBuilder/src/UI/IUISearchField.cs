using System;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A text field whose typed text is searched for.
    /// </summary>
    public interface IUISearchField
    {
        VisualElement Container { get; }

        TextField TextField { get; }

        /// <summary>Raised with the search term whenever the text changes.</summary>
        event Action<string> OnSearch;
    }
}
