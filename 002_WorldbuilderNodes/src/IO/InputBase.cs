namespace WorldBuilder.Nodes.IO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.UIElements;
    using Worldbuilder.Nodes.Manipulators;

    /// <summary>
    /// An input port of a node. A value input reads the output it is connected to, converting
    /// compatible types; a flow input runs its RunAction when flow arrives.
    /// </summary>
    public class InputBase
    {
        #region Fields
        protected NodeTree m_NodeTree;
        #endregion

        #region Properties
        public Guid OwnerGuid { get; }
        public Guid InputGuid { get; }
        public string DisplayName { get; }
        public NodeFactory.VarType Type { get; }
        public string SymbolClass { get; }

        /// <summary>
        /// The id of the connected output, or NodeTree.INVALID_GUID.
        /// </summary>
        public Guid OutputReference { get; set; } = NodeTree.INVALID_GUID;

        /// <summary>
        /// Run when flow arrives at this input.
        /// </summary>
        public Action RunAction { get; set; }

        /// <summary>
        /// Output types that may be connected besides the input's own type.
        /// </summary>
        public List<NodeFactory.VarType> CompatibleTypes { get; set; } = new List<NodeFactory.VarType>();

        public VisualElement ConnectorSymbol { get; set; }
        public VisualElement InputConnectorBox { get; private set; }
        #endregion

        #region Constructors
        public InputBase(NodeTree nodeTree, Guid ownerGuid, Guid inputGuid, string displayName, NodeFactory.VarType type, string symbolClass)
        {
            m_NodeTree = nodeTree;
            OwnerGuid = ownerGuid;
            InputGuid = inputGuid;
            DisplayName = displayName;
            Type = type;
            SymbolClass = symbolClass;
        }
        #endregion

        #region Methods - Public
        public bool HasValidConnection()
        {
            return OutputReference != NodeTree.INVALID_GUID;
        }

        public void ResetOutput()
        {
            OutputReference = NodeTree.INVALID_GUID;
        }

        public bool Accepts(NodeFactory.VarType type)
        {
            return type == Type || (CompatibleTypes != null && CompatibleTypes.Contains(type));
        }

        /// <summary>
        /// Connects this input to an output of an accepted type on another node. An input that is
        /// already connected is reconnected only when replace is set; the previous output then
        /// loses its reference to this input.
        /// </summary>
        public bool TryConnectTo(OutputBase output, bool replace)
        {
            if (output == null || output.OwnerGuid == OwnerGuid || !Accepts(output.Type))
                return false;
            if (HasValidConnection())
            {
                if (!replace)
                    return false;
                OutputBase oldOutput = m_NodeTree.FindOutput(OutputReference);
                if (oldOutput != null && oldOutput.InputReference == InputGuid)
                    oldOutput.InputReference = NodeTree.INVALID_GUID;
            }
            OutputReference = output.OutputGuid;
            return true;
        }

        public float GetFloat()
        {
            switch (ConnectedOutput())
            {
                case FloatOutput floatOutput:
                    return floatOutput.FloatValue;
                case IntOutput intOutput:
                    return intOutput.IntValue;
                default:
                    return 0f;
            }
        }

        public int GetInt()
        {
            return ConnectedOutput() is IntOutput intOutput ? intOutput.IntValue : 0;
        }

        public bool GetBool()
        {
            return ConnectedOutput() is BoolOutput boolOutput && boolOutput.BoolValue;
        }

        /// <summary>
        /// The text of the connected output; numbers are written with the invariant culture.
        /// </summary>
        public string GetString()
        {
            OutputBase output = ConnectedOutput();
            if (output == null)
                return "";
            switch (output.Type)
            {
                case NodeFactory.VarType.String:
                    return ((StringOutput)output).StringValue;
                case NodeFactory.VarType.Float:
                    return ((FloatOutput)output).FloatValue.ToString(CultureInfo.InvariantCulture);
                case NodeFactory.VarType.Int:
                    return ((IntOutput)output).IntValue.ToString(CultureInfo.InvariantCulture);
                case NodeFactory.VarType.Bool:
                    return ((BoolOutput)output).BoolValue.ToString();
                case NodeFactory.VarType.Vector2:
                    return ((Vector2Output)output).Vector2Value.ToString();
                case NodeFactory.VarType.Vector3:
                    return ((Vector3Output)output).Vector3Value.ToString();
                case NodeFactory.VarType.Vector4:
                    return ((Vector4Output)output).Vector4Value.ToString();
                case NodeFactory.VarType.Color:
                    return ((ColorOutput)output).ColorValue.ToString();
                case NodeFactory.VarType.GameObject:
                    return ((GameObjectOutput)output).GameObjectValue.ToString();
                default:
                    return "";
            }
        }

        public Vector2 GetVector2()
        {
            return ConnectedOutput() is Vector2Output vector2Output ? vector2Output.Vector2Value : Vector2.zero;
        }

        public Vector3 GetVector3()
        {
            return ConnectedOutput() is Vector3Output vector3Output ? vector3Output.Vector3Value : Vector3.zero;
        }

        /// <summary>
        /// The connected vector, or the connected colour as (r, g, b, a).
        /// </summary>
        public Vector4 GetVector4()
        {
            switch (ConnectedOutput())
            {
                case Vector4Output vector4Output:
                    return vector4Output.Vector4Value;
                case ColorOutput colorOutput:
                    return colorOutput.ColorValue;
                default:
                    return new Vector4(0f, 0f, 0f, 0f);
            }
        }

        /// <summary>
        /// The id of the connected scene object, or NodeTree.INVALID_GUID.
        /// </summary>
        public Guid GetGameObjectId()
        {
            return ConnectedOutput() is GameObjectOutput gameObjectOutput ? gameObjectOutput.GameObjectValue : NodeTree.INVALID_GUID;
        }

        /// <summary>
        /// Builds the port's row: its connector symbol, which starts connection drags, and its name.
        /// </summary>
        public void AddInputConnector(NodeTreeVisualizer visualizer)
        {
            InputConnectorBox = new VisualElement();
            InputConnectorBox.AddToClassList("inputconnector");
            InputConnectorBox.style.flexDirection = FlexDirection.Row;

            ConnectorSymbol = new VisualElement();
            ConnectorSymbol.AddToClassList("inputconnector_symbol");
            ConnectorSymbol.AddToClassList(SymbolClass);
            ConnectorSymbol.style.backgroundColor = NodeTree.VarTypeColor(Type);
            ConnectorSymbol.AddManipulator(new ManipulateConnection(visualizer, visualizer.Zoomer));
            InputConnectorBox.Add(ConnectorSymbol);

            var label = new Label(DisplayName);
            label.AddToClassList("inputconnector_label");
            InputConnectorBox.Add(label);
        }
        #endregion

        #region Methods - Private
        private OutputBase ConnectedOutput()
        {
            return HasValidConnection() ? m_NodeTree.FindOutput(OutputReference) : null;
        }
        #endregion
    }
}
