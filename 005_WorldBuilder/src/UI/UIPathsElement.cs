using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The text field of a set-paths element: with several paths they stand in it separated by
    /// "; ".
    /// </summary>
    public class UIPathsElement : IUIPathsElement
    {
        public const string PATH_SEPARATOR = "; ";

        public TextField TextField { get; }

        public List<string> Paths => TextField.value.Split(PATH_SEPARATOR.Trim(), StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

        public UIPathsElement(TextField textField)
        {
            TextField = textField;
        }
    }
}
