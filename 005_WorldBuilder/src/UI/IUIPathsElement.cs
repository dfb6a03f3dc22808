using System.Collections.Generic;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A text field holding one or several paths, with a button to choose them.
    /// </summary>
    public interface IUIPathsElement
    {
        TextField TextField { get; }

        List<string> Paths { get; }
    }
}
