namespace WorldBuilder.Nodes.IO
{
    using System;
    using UnityEngine;
    using UnityEngine.UIElements;
    using Worldbuilder.Nodes.Manipulators;

    /// <summary>
    /// An output port of a node. A flow output passes the flow to the one input it references; a
    /// value output is read by the inputs connected to it.
    /// </summary>
    public class OutputBase
    {
        #region Fields
        protected NodeTree m_NodeTree;
        protected Color m_SymbolColor;

        private string m_DisplayName;
        private Label m_Label;
        #endregion

        #region Properties
        public Guid OwnerGuid { get; }
        public Guid OutputGuid { get; }
        public NodeFactory.VarType Type { get; protected set; }
        public string SymbolClass { get; }

        /// <summary>
        /// The id of the connected input, or NodeTree.INVALID_GUID.
        /// </summary>
        public Guid InputReference { get; set; } = NodeTree.INVALID_GUID;

        /// <summary>
        /// An input whose connected value the output gives instead of its stored value;
        /// NodeTree.INVALID_GUID for none.
        /// </summary>
        public Guid LinkedInputReference { get; protected set; } = NodeTree.INVALID_GUID;

        public string DisplayName
        {
            get => m_DisplayName;
            set
            {
                m_DisplayName = value;
                if (m_Label != null)
                    m_Label.text = value;
            }
        }

        public VisualElement ConnectorSymbol { get; set; }
        public VisualElement OutputConnectorBox { get; private set; }
        #endregion

        #region Constructors
        public OutputBase(NodeTree nodeTree, Guid ownerGuid, Guid outputGuid, string displayName, NodeFactory.VarType type, string symbolClass)
        {
            m_NodeTree = nodeTree;
            OwnerGuid = ownerGuid;
            OutputGuid = outputGuid;
            m_DisplayName = displayName;
            Type = type;
            SymbolClass = symbolClass;
            m_SymbolColor = NodeTree.VarTypeColor(type);
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Builds the port's row: its name and its connector symbol, which starts connection drags.
        /// </summary>
        public virtual void AddOutputConnector(NodeTreeVisualizer visualizer, string symbolClass)
        {
            OutputConnectorBox = new VisualElement();
            OutputConnectorBox.AddToClassList("outputconnector");
            OutputConnectorBox.style.flexDirection = FlexDirection.Row;

            m_Label = new Label(m_DisplayName);
            m_Label.AddToClassList("outputconnector_label");
            OutputConnectorBox.Add(m_Label);

            ConnectorSymbol = new VisualElement();
            ConnectorSymbol.AddToClassList("outputconnector_symbol");
            ConnectorSymbol.AddToClassList(symbolClass);
            ConnectorSymbol.style.backgroundColor = m_SymbolColor;
            ConnectorSymbol.AddManipulator(new ManipulateConnection(visualizer, visualizer.Zoomer));
            OutputConnectorBox.Add(ConnectorSymbol);
        }
        #endregion
    }
}
