using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Plugins;

namespace WorldBuilder.Nodes
{
    /// <summary>
    /// The nodes of one logic graph and the index of their ports. Ports are found by id once
    /// CompileIO has indexed them.
    /// </summary>
    public class NodeTree
    {
        #region Static Fields
        /// <summary>
        /// The id of no port, no node and no extra data.
        /// </summary>
        public static readonly Guid INVALID_GUID = Guid.Empty;
        #endregion

        #region Properties
        public Dictionary<Guid, NodeBase> NodeList { get; } = new Dictionary<Guid, NodeBase>();
        public Dictionary<Guid, InputBase> Inputs { get; } = new Dictionary<Guid, InputBase>();
        public Dictionary<Guid, OutputBase> Outputs { get; } = new Dictionary<Guid, OutputBase>();

        public NodeFactory NodeFactory { get; } = new NodeFactory();
        public IReferenceProvider ReferenceProvider { get; }
        public ILogicRunner LogicRunner { get; set; }

        /// <summary>
        /// The group whose nodes the logic editor shows.
        /// </summary>
        public Guid CurrentGroupGuid { get; set; } = INVALID_GUID;
        #endregion

        #region Constructors
        public NodeTree(IReferenceProvider referenceProvider)
        {
            ReferenceProvider = referenceProvider;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// The colour of a type's ports and connections.
        /// </summary>
        public static Color VarTypeColor(NodeFactory.VarType type)
        {
            switch (type)
            {
                case NodeFactory.VarType.Flow:
                    return Color.white;
                case NodeFactory.VarType.Float:
                    return new Color(0.45f, 0.85f, 0.45f);
                case NodeFactory.VarType.Int:
                    return new Color(0.3f, 0.8f, 0.9f);
                case NodeFactory.VarType.Bool:
                    return new Color(0.9f, 0.35f, 0.35f);
                case NodeFactory.VarType.String:
                    return new Color(0.95f, 0.5f, 0.85f);
                case NodeFactory.VarType.Vector2:
                    return new Color(0.95f, 0.8f, 0.4f);
                case NodeFactory.VarType.Vector3:
                    return new Color(0.95f, 0.6f, 0.25f);
                case NodeFactory.VarType.Vector4:
                    return new Color(0.65f, 0.45f, 0.95f);
                case NodeFactory.VarType.Color:
                    return Color.yellow;
                case NodeFactory.VarType.GameObject:
                    return new Color(0.35f, 0.55f, 0.95f);
                default:
                    return Color.black;
            }
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Indexes the ports of every node by id, and gives each connected output whose back
        /// reference is missing the input that references it. Run it after nodes or connections
        /// were added.
        /// </summary>
        public void CompileIO()
        {
            Inputs.Clear();
            Outputs.Clear();
            foreach (NodeBase node in NodeList.Values)
            {
                foreach (InputBase input in node.Inputs)
                    Inputs[input.InputGuid] = input;
                foreach (OutputBase output in node.Outputs)
                    Outputs[output.OutputGuid] = output;
            }

            foreach (InputBase input in Inputs.Values)
            {
                if (input.HasValidConnection() && Outputs.TryGetValue(input.OutputReference, out OutputBase output) &&
                    output.InputReference == INVALID_GUID)
                {
                    output.InputReference = input.InputGuid;
                }
            }
        }

        public InputBase FindInput(Guid inputGuid)
        {
            return Inputs.TryGetValue(inputGuid, out InputBase input) ? input : null;
        }

        public OutputBase FindOutput(Guid outputGuid)
        {
            return Outputs.TryGetValue(outputGuid, out OutputBase output) ? output : null;
        }

        /// <summary>
        /// The input whose connector symbol is the element.
        /// </summary>
        public InputBase FindInput(VisualElement connectorSymbol)
        {
            return AllInputs().FirstOrDefault(input => input.ConnectorSymbol != null && input.ConnectorSymbol == connectorSymbol);
        }

        public OutputBase FindOutput(VisualElement connectorSymbol)
        {
            return AllOutputs().FirstOrDefault(output => output.ConnectorSymbol != null && output.ConnectorSymbol == connectorSymbol);
        }

        /// <summary>
        /// The input whose shown connector symbol is under the point, in panel space.
        /// </summary>
        public InputBase FindInput(Vector2 worldPosition)
        {
            return AllInputs().FirstOrDefault(input => IsUnder(input.ConnectorSymbol, worldPosition));
        }

        public OutputBase FindOutput(Vector2 worldPosition)
        {
            return AllOutputs().FirstOrDefault(output => IsUnder(output.ConnectorSymbol, worldPosition));
        }
        #endregion

        #region Methods - Private
        private IEnumerable<InputBase> AllInputs() => NodeList.Values.SelectMany(node => node.Inputs);
        private IEnumerable<OutputBase> AllOutputs() => NodeList.Values.SelectMany(node => node.Outputs);

        private static bool IsUnder(VisualElement connectorSymbol, Vector2 worldPosition)
        {
            return connectorSymbol != null && connectorSymbol.parent != null && connectorSymbol.worldBound.Contains(worldPosition);
        }
        #endregion
    }
}
