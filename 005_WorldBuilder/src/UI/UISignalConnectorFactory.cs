using System;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds the element that links a value's signal connector to signals, beside the value's field.
    /// </summary>
    [Serializable]
    public class UISignalConnectorFactory
    {
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";

        /// <summary>
        /// The element is added to parent.
        /// </summary>
        public IUISignalConnector CreateSignalConnector(IReferenceProvider referenceProvider, VisualElement parent, SignalConnector signalConnector)
        {
            return new UISignalConnector(referenceProvider, parent, signalConnector);
        }

        /// <summary>
        /// The label and then the connector, in a row of the inspector.
        /// </summary>
        public IUISignalConnector CreateInspectorSignalConnector(IReferenceProvider referenceProvider, UILabelFactory labelFactory, VisualElement parent, SignalConnector signalConnector, string label)
        {
            VisualElement row = new VisualElement();
            row.style.flexDirection = FlexDirection.Row;
            row.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            parent?.Add(row);
            labelFactory.CreateLabel(row, label);
            return CreateSignalConnector(referenceProvider, row, signalConnector);
        }
    }
}
