using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The signal selection pop-up. Placeholder while UISignalSelectionPanel.cs is held out of the
    /// build: the signals issue brings the real one in, and this file goes then.
    /// </summary>
    public class UISignalSelectionPanel : MonoBehaviour
    {
        public void Setup(UIInspectorController inspectorController, VisualElement root)
        {
        }
    }
}
