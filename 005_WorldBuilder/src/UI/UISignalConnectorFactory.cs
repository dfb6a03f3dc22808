using System;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds the element that stands for a value's signal connector, beside the value's field.
    /// </summary>
    [Serializable]
    public class UISignalConnectorFactory
    {
        private const string SIGNAL_CONNECTOR_STYLE_NAME = "signal-connector";
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";

        private class SignalConnectorElement : IUISignalConnector
        {
            public VisualElement Root { get; set; }
        }

        /// <summary>
        /// The element is added to parent and holds the connector as its userData.
        /// </summary>
        public IUISignalConnector CreateSignalConnector(IReferenceProvider referenceProvider, VisualElement parent, SignalConnector signalConnector)
        {
            VisualElement root = new VisualElement();
            root.AddToClassList(SIGNAL_CONNECTOR_STYLE_NAME);
            root.userData = signalConnector;
            parent?.Add(root);
            return new SignalConnectorElement { Root = root };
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
