/*
 * Builds nodes in two ways: it rebuilds a saved node by switching on its file entry's class id,
 * and it offers a searchable catalogue of new nodes whose create functions give each node a fresh
 * instance guid. Every node it makes comes through the NodeBase constructor, which adds the node
 * to its tree's NodeList, so the factory never registers nodes itself. FilterTitles matches the
 * search text against node names and, when the text is a port type name, against each entry's port
 * types. The catalogue is rebuilt on each FilterTitles call, so the SignalsManager's signals are
 * read again for each search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Worldbuilder.Nodes.FileIO;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.Nodes
{
    /// <summary>
    /// Makes nodes: from a saved file entry by the node's class id, and from the list of nodes the
    /// search dialog offers. It keeps no state.
    /// </summary>
    public class NodeFactory
    {
        #region Enums
        /// <summary>
        /// The type of a port. Saved as its number.
        /// </summary>
        public enum VarType
        {
            /// <summary>
            /// Since the type is saved as its number, the order of these members sets the saved
            /// values; inserting or reordering members changes what saved ports load as. Flow,
            /// being zero, is also the default value.
            /// </summary>
            Flow,
            Float,
            Int,
            Bool,
            String,
            Vector2,
            Vector3,
            Vector4,
            Color,
            GameObject
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// An entry of the search dialog's list.
        /// </summary>
        public class ListData
        {
            public string Name;
            public VarType VarType;
            public object Context;
            public Func<NodeTree, NodeBase> create;
        }

        /// <summary>
        /// One catalogue row: Types holds the node's port types and is read only by the type
        /// search, and Context is the signal for signal entries and stays null for the rest.
        /// </summary>
        private class CatalogueEntry
        {
            public string Name;
            public object Context;
            public Func<NodeTree, NodeBase> Create;
            public VarType[] Types;
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Rebuilds a saved node with its saved ports, title and group; null for an unknown class.
        /// </summary>
        public NodeBase CreateNode(NodeTree nodeTree, IReferenceProvider referenceProvider, NodeFile nodeFile, NodeFileEntry nodeFileEntry)
        {
            // Load gives null for a class id it has no case for; the error is logged and the
            // caller gets null instead of a node.
            NodeBase node = Load(nodeTree, nodeFile, nodeFileEntry);
            if (node == null)
            {
                Debug.LogError($"Unknown node class {nodeFileEntry.ClassGuid}");
                return null;
            }
            // A null saved title keeps the default title, the class name set by NodeBase; any
            // other value, even an empty one, replaces it.
            if (nodeFileEntry.Title != null)
                node.Title = nodeFileEntry.Title;
            // The NodeBase constructor took the tree's CurrentGroupGuid, which while loading need
            // not be this node's group, so the saved group is written over it.
            node.GroupGuid = nodeFileEntry.GroupGuid;
            return node;
        }

        /// <summary>
        /// Makes a new node through an entry's create function.
        /// </summary>
        public NodeBase CreateNode(NodeTree nodeTree, Func<NodeTree, NodeBase> create)
        {
            // A null create function gives null without making a node.
            return create?.Invoke(nodeTree);
        }

        /// <summary>
        /// The nodes whose name contains the text, ignoring case, and the nodes with a port of the
        /// type the text names; all nodes for an empty text. The open location's signals each give
        /// a signal node and a signal event node.
        /// </summary>
        public IEnumerable<(string name, object context, Func<NodeTree, NodeBase> create)> FilterTitles(string filter)
        {
            // The enum names are compared ignoring case and the found name keeps its own casing,
            // so Enum.Parse below always succeeds. For example, "vector3" finds "Vector3". A null
            // or empty filter matches no name, so isType is false.
            string typeName = Enum.GetNames(typeof(VarType)).FirstOrDefault(name => string.Equals(name, filter, StringComparison.OrdinalIgnoreCase));
            bool isType = typeName != null;
            // Flow is only a placeholder when the text names no type; the isType test in the
            // filter keeps it from ever matching.
            VarType filterType = isType ? (VarType)Enum.Parse(typeof(VarType), typeName) : VarType.Flow;
            // An entry passes on any of three tests. For example, the filter "int" keeps every
            // entry with Int among its Types and also every entry whose name contains "int" in any
            // case; an empty or null filter keeps all entries and never reaches IndexOf.
            return Catalogue()
                .Where(entry => string.IsNullOrEmpty(filter)
                                || entry.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                                || isType && entry.Types.Contains(filterType))
                .Select(entry => (entry.Name, entry.Context, entry.Create));
        }
        #endregion

        #region Methods - Private
        private static NodeBase Load(NodeTree t, NodeFile file, NodeFileEntry entry)
        {
            // Guid.ToString() gives the lowercase hyphenated form, so each NODE_GUID constant has
            // to be written in that form to match its case label.
            switch (entry.ClassGuid.ToString())
            {
                case AddFloatNode.NODE_GUID: return new AddFloatNode(t, file, entry);
                case AddVector3Node.NODE_GUID: return new AddVector3Node(t, file, entry);
                case BoolNode.NODE_GUID: return new BoolNode(t, file, entry);
                case BoolSignalEventNode.NODE_GUID: return new BoolSignalEventNode(t, file, entry);
                case BoolSignalNode.NODE_GUID: return new BoolSignalNode(t, file, entry);
                case ColorNode.NODE_GUID: return new ColorNode(t, file, entry);
                case CompareFloatNode.NODE_GUID: return new CompareFloatNode(t, file, entry);
                case CompareObjectsNode.NODE_GUID: return new CompareObjectsNode(t, file, entry);
                case DebugNode.NODE_GUID: return new DebugNode(t, entry);
                case FloatNode.NODE_GUID: return new FloatNode(t, file, entry);
                case IntNode.NODE_GUID: return new IntNode(t, file, entry);
                case IntSignalEventNode.NODE_GUID: return new IntSignalEventNode(t, file, entry);
                case IntSignalNode.NODE_GUID: return new IntSignalNode(t, file, entry);
                case LerpVector3.NODE_GUID: return new LerpVector3(t, entry);
                case LerpVector4.NODE_GUID: return new LerpVector4(t, entry);
                case MathFunction1Node.NODE_GUID: return new MathFunction1Node(t, file, entry);
                case MultiplyNode.NODE_GUID: return new MultiplyNode(t, entry);
                case ObjectSignalEventNode.NODE_GUID: return new ObjectSignalEventNode(t, file, entry);
                case ObjectSignalNode.NODE_GUID: return new ObjectSignalNode(t, file, entry);
                case RotateNode.NODE_GUID: return new RotateNode(t, entry);
                case ScalarMultiplyV2Node.NODE_GUID: return new ScalarMultiplyV2Node(t, entry);
                case ScalarMultiplyV3Node.NODE_GUID: return new ScalarMultiplyV3Node(t, entry);
                case SlerpVector4.NODE_GUID: return new SlerpVector4(t, entry);
                case StringNode.NODE_GUID: return new StringNode(t, file, entry);
                case StringSignalEventNode.NODE_GUID: return new StringSignalEventNode(t, file, entry);
                case StringSignalNode.NODE_GUID: return new StringSignalNode(t, file, entry);
                case TaskNode.NODE_GUID: return new TaskNode(t, file, entry);
                case UpdateNode.NODE_GUID: return new UpdateNode(t, entry);
                case VideoPlayerNode.NODE_GUID: return new VideoPlayerNode(t, file, entry);
                // Any class id without a case here, even one that the catalogue offers, cannot be
                // loaded from a file.
                default: return null;
            }
        }

        /// <summary>
        /// Context is left null; only AddSignalEntries sets it.
        /// </summary>
        private static CatalogueEntry Entry(string name, Func<NodeTree, NodeBase> create, params VarType[] types)
        {
            return new CatalogueEntry { Name = name, Create = create, Types = types };
        }

        /// <summary>
        /// A signal's writing node and its event node, with the signal as context.
        /// </summary>
        private static void AddSignalEntries(List<CatalogueEntry> entries, SignalBase signal, VarType type,
            string nodeName, Func<NodeTree, NodeBase> createNode, string eventNodeName, Func<NodeTree, NodeBase> createEventNode)
        {
            // Appending the signal's name in parentheses keeps the two rows of each signal apart
            // from those of other signals, and lets a name search find them by signal name. Both
            // rows list Flow and the signal's type for the type search.
            entries.Add(new CatalogueEntry { Name = $"{nodeName} ({signal.Name})", Context = signal, Create = createNode, Types = new[] { VarType.Flow, type } });
            entries.Add(new CatalogueEntry { Name = $"{eventNodeName} ({signal.Name})", Context = signal, Create = createEventNode, Types = new[] { VarType.Flow, type } });
        }

        /// <summary>
        /// Every node the search dialog offers, with the types of its ports.
        /// </summary>
        private static IEnumerable<CatalogueEntry> Catalogue()
        {
            // Inside this method these constants hide the types with the same names, such as
            // UnityEngine.Vector3, Color, GameObject and System.String, so the rows below can name
            // port types briefly.
            const VarType Flow = VarType.Flow, Float = VarType.Float, Int = VarType.Int, Bool = VarType.Bool,
                String = VarType.String, Vector2 = VarType.Vector2, Vector3 = VarType.Vector3,
                Vector4 = VarType.Vector4, Color = VarType.Color, GameObject = VarType.GameObject;

            var entries = new List<CatalogueEntry>
            {
                Entry(UpdateNode.NODE_CLASS_NAME, t => new UpdateNode(t, Guid.NewGuid()), Flow, Float),
                Entry(BoolNode.NODE_CLASS_NAME, t => new BoolNode(t, Guid.NewGuid()), Bool),
                Entry(IntNode.NODE_CLASS_NAME, t => new IntNode(t, Guid.NewGuid()), Int),
                Entry(FloatNode.NODE_CLASS_NAME, t => new FloatNode(t, Guid.NewGuid()), Float),
                Entry(StringNode.NODE_CLASS_NAME, t => new StringNode(t, Guid.NewGuid()), String),
                Entry(ColorNode.NODE_CLASS_NAME, t => new ColorNode(t, Guid.NewGuid()), Color),
                Entry(AddFloatNode.NODE_CLASS_NAME, t => new AddFloatNode(t, Guid.NewGuid()), Flow, Float),
                Entry(AddVector3Node.NODE_CLASS_NAME, t => new AddVector3Node(t, Guid.NewGuid()), Flow, Vector3),
                Entry(MultiplyNode.NODE_CLASS_NAME, t => new MultiplyNode(t, Guid.NewGuid()), Flow, Float, Int),
                Entry(ScalarMultiplyV2Node.NODE_CLASS_NAME, t => new ScalarMultiplyV2Node(t, Guid.NewGuid()), Flow, Float, Int, Vector2),
                Entry(ScalarMultiplyV3Node.NODE_CLASS_NAME, t => new ScalarMultiplyV3Node(t, Guid.NewGuid()), Flow, Float, Int, Vector3),
                Entry(MathFunction1Node.NODE_CLASS_NAME, t => new MathFunction1Node(t, Guid.NewGuid()), Flow, Float),
                Entry(CompareFloatNode.NODE_CLASS_NAME, t => new CompareFloatNode(t, Guid.NewGuid()), Flow, Float, Bool),
                Entry(CompareObjectsNode.NODE_CLASS_NAME, t => new CompareObjectsNode(t, Guid.NewGuid()), Flow, GameObject, Bool),
                Entry(LerpVector3.NODE_CLASS_NAME, t => new LerpVector3(t, Guid.NewGuid()), Flow, Vector3, Float),
                Entry(LerpVector4.NODE_CLASS_NAME, t => new LerpVector4(t, Guid.NewGuid()), Flow, Vector4, Color, Float),
                Entry(SlerpVector4.NODE_CLASS_NAME, t => new SlerpVector4(t, Guid.NewGuid()), Flow, Vector4, Float),
                Entry(RotateNode.NODE_CLASS_NAME, t => new RotateNode(t, Guid.NewGuid()), Flow, GameObject, Float, Int, Vector3),
                Entry(DebugNode.NODE_CLASS_NAME, t => new DebugNode(t, Guid.NewGuid()), Flow, String, GameObject, Float, Bool, Int, Vector2, Vector3, Vector4),
                Entry(TaskNode.NODE_CLASS_NAME, t => new TaskNode(t, Guid.NewGuid()), Flow, String),
                Entry(VideoPlayerNode.NODE_CLASS_NAME, t => new VideoPlayerNode(t, Guid.NewGuid(), NodeTree.INVALID_GUID), Flow, Float, GameObject, Bool),
            };

            // Without a SignalsManager instance, only the fixed rows above are offered.
            if (SignalsManager.Instance == null)
                return entries;
            foreach (SignalBase signal in SignalsManager.Instance.Search(""))
            {
                // The id is read once here, so the create functions capture this signal's id value
                // instead of reading signal.Id later, when a node is made.
                Guid id = signal.Id;
                // A signal whose type has no case here adds no rows.
                switch (signal.SignalType)
                {
                    case SignalTypes.BOOL:
                        AddSignalEntries(entries, signal, Bool, BoolSignalNode.NODE_CLASS_NAME, t => new BoolSignalNode(t, id),
                            BoolSignalEventNode.NODE_CLASS_NAME, t => new BoolSignalEventNode(t, id));
                        break;
                    case SignalTypes.INT:
                        AddSignalEntries(entries, signal, Int, IntSignalNode.NODE_CLASS_NAME, t => new IntSignalNode(t, id),
                            IntSignalEventNode.NODE_CLASS_NAME, t => new IntSignalEventNode(t, id));
                        break;
                    case SignalTypes.STRING:
                        AddSignalEntries(entries, signal, String, StringSignalNode.NODE_CLASS_NAME, t => new StringSignalNode(t, id),
                            StringSignalEventNode.NODE_CLASS_NAME, t => new StringSignalEventNode(t, id));
                        break;
                    case SignalTypes.OBJECT:
                        AddSignalEntries(entries, signal, GameObject, ObjectSignalNode.NODE_CLASS_NAME, t => new ObjectSignalNode(t, id),
                            ObjectSignalEventNode.NODE_CLASS_NAME, t => new ObjectSignalEventNode(t, id));
                        break;
                }
            }
            // The list is rebuilt on each call.
            return entries;
        }
        #endregion
    }
}
