/*
 * Turns a node tree into JSON and back. On save, each node becomes a NodeFileEntry holding its
 * identity, class, group, title, variable mode and its input and output wiring. Output values go
 * into typed dictionaries shared by the whole file, keyed by output guid. A node's extra data goes
 * into StringList under a fresh guid. On load, the JSON is deserialized and each entry is given to
 * the tree's NodeFactory along with this file, so node creation can read values from the same
 * dictionaries. A value dictionary that no output uses is never created and stays null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Plugins;

namespace Worldbuilder.Nodes.FileIO
{
    /// <summary>
    /// One node's record. Its values are not stored here but in the owning NodeFile's dictionaries.
    /// </summary>
    [Serializable]
    public class NodeFileEntry
    {
        /// <summary>
        /// One entry per node input, in the order node.Inputs enumerates them.
        /// </summary>
        public List<InputFileEntry> Inputs = new List<InputFileEntry>();
        public List<OutputFileEntry> Outputs = new List<OutputFileEntry>();

        public Guid Identity;
        public Guid ClassGuid;
        public Guid GroupGuid;
        /// <summary>
        /// NodeTree.INVALID_GUID when GetExtraData returned null; otherwise the key of the extra
        /// data in NodeFile.StringList.
        /// </summary>
        public Guid ExtraDataStringId;
        public string Title;
        public NodeBase.VarMode VarMode;
    }

    [Serializable]
    public class InputFileEntry
    {
        public Guid Identity;
        /// <summary>
        /// Taken from the input's OutputReference, the guid of the output it is wired to.
        /// </summary>
        public Guid ConnectionGuid;
        public NodeFactory.VarType Type;
    }

    [Serializable]
    public class OutputFileEntry
    {
        public Guid Identity;
        /// <summary>
        /// Taken from the output's InputReference, the guid of the input it is wired to.
        /// </summary>
        public Guid ConnectionGuid;
        public NodeFactory.VarType Type;
    }

    [Serializable]
    public class NodeFile
    {
        /// <summary>
        /// Filled in NodeTree.NodeList enumeration order, and BuildTree creates nodes in this same
        /// order.
        /// </summary>
        public List<NodeFileEntry> NodeFileEntries = new List<NodeFileEntry>();


        /// <summary>
        /// Holds two kinds of strings in one dictionary: String output values keyed by output guid,
        /// and node extra data keyed by freshly generated guids.
        /// </summary>
        public Dictionary<Guid, string> StringList;
        public Dictionary<Guid, int> IntList;
        public Dictionary<Guid, float> FloatList;
        public Dictionary<Guid, UnityEngine.Vector2> Vector2List;
        public Dictionary<Guid, UnityEngine.Vector3> Vector3List;
        /// <summary>
        /// Holds both Vector4 and Color outputs; Color converts implicitly to Vector4, and the
        /// output's saved Type tells them apart.
        /// </summary>
        public Dictionary<Guid, UnityEngine.Vector4> Vector4List;
        public Dictionary<Guid, bool> BoolList;
        /// <summary>
        /// Stores a guid for each GameObject output instead of the object itself.
        /// </summary>
        public Dictionary<Guid, Guid> GameObjectReferenceList;

        /// <summary>
        /// A node with a NodeBox saves the position of its box, replacing any position already here.
        /// </summary>
        public Dictionary<Guid, UnityEngine.Vector2> NodePosition = new Dictionary<Guid, UnityEngine.Vector2>();

        /// <summary>
        /// Fills this instance from the tree and then serializes all of it, including any positions
        /// the caller put in NodePosition beforehand. Values are added with Dictionary.Add, which
        /// throws on a duplicate key, so it expects a fresh instance and unique output guids.
        /// </summary>
        public string SaveToJsonString(NodeTree nodeTree)
        {
            foreach (KeyValuePair<Guid, NodeBase> node in nodeTree.NodeList)
            {
                var nodeValue = node.Value;
                // The node gets this file as well, so it can write into the dictionaries while
                // producing its extra data.
                var extraData = nodeValue.GetExtraData(this);
                Guid extraDataStringId = NodeTree.INVALID_GUID;
                if (extraData != null)
                {
                    extraDataStringId = Guid.NewGuid();
                    if (StringList == null)
                        StringList = new Dictionary<Guid, string>();
                    StringList.Add(extraDataStringId, extraData);
                }

                var nodeFileEntry = new NodeFileEntry
                {
                    ClassGuid = nodeValue.NodeClassGuid,
                    Identity = nodeValue.NodeInstanceGuid,
                    GroupGuid = nodeValue.GroupGuid,
                    Title = nodeValue.Title,
                    VarMode = nodeValue.VariableMode,
                    ExtraDataStringId = extraDataStringId,
                };
                SaveInputs(nodeValue, nodeFileEntry);
                SaveOutputs(nodeValue, nodeFileEntry);

                // Nodes with no NodeBox keep whatever position the caller preloaded, or none.
                if (nodeValue.NodeBox != null)
                    NodePosition[nodeValue.NodeInstanceGuid] = nodeValue.NodeBox.layout.position;
                NodeFileEntries.Add(nodeFileEntry);
            }

            // ReferenceLoopHandling.Ignore skips any member that refers back to an object already
            // being serialized, rather than throwing.
            return JsonConvert.SerializeObject(this,
                new JsonSerializerSettings {ReferenceLoopHandling = ReferenceLoopHandling.Ignore});
        }

        /// <summary>
        /// Dictionaries absent or null in the JSON stay null on the returned file.
        /// </summary>
        public static NodeFile LoadFromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject<NodeFile>(jsonString);
        }

        /// <summary>
        /// Each entry's node is created by the factory, which gets this file so it can look up
        /// saved values and extra data.
        /// </summary>
        public void BuildTree(NodeTree nodeTree, IReferenceProvider referenceProvider)
        {
            foreach (var nodeFileEntry in NodeFileEntries)
            {
                nodeTree.NodeFactory.CreateNode(nodeTree, referenceProvider, this, nodeFileEntry);
            }
        }

        private void SaveOutputs(NodeBase node, NodeFileEntry nodeFileEntry)
        {
            foreach (var output in node.Outputs)
            {
                var outputEntry = new OutputFileEntry
                {
                    Identity = output.OutputGuid,
                    ConnectionGuid = output.InputReference,
                    Type = output.Type
                };

                SaveOutputValue(output);
                nodeFileEntry.Outputs.Add(outputEntry);
            }
        }

        /// <summary>
        /// Only the output's current value is stored here; its wiring is recorded separately by
        /// SaveOutputs.
        /// </summary>
        private void SaveOutputValue(OutputBase output)
        {
            // Export outputs store no value at all.
            if (output is ExportOutput)
                return;
            // A VarType not listed below stores no value. Each case creates its dictionary on
            // first use and casts the output to the class that matches its Type.
            switch (output.Type)
            {
                    case NodeFactory.VarType.Bool:
                        if (BoolList == null)
                            BoolList = new Dictionary<Guid, bool>();
                        BoolList.Add(output.OutputGuid, ((BoolOutput) output).BoolValue);
                        break;

                    case NodeFactory.VarType.Int:
                        if (IntList == null)
                            IntList = new Dictionary<Guid, int>();

                        IntList.Add(output.OutputGuid, ((IntOutput) output).IntValue);
                        break;

                    case NodeFactory.VarType.Float:
                        if (FloatList == null)
                            FloatList = new Dictionary<Guid, float>();

                        FloatList.Add(output.OutputGuid, ((FloatOutput) output).FloatValue);
                        break;

                    case NodeFactory.VarType.Vector2:
                        if (Vector2List == null)
                            Vector2List = new Dictionary<Guid, UnityEngine.Vector2>();

                        Vector2List.Add(output.OutputGuid, ((Vector2Output) output).Vector2Value);
                        break;

                    case NodeFactory.VarType.Vector3:
                        if (Vector3List == null)
                            Vector3List = new Dictionary<Guid, UnityEngine.Vector3>();

                        Vector3List.Add(output.OutputGuid, ((Vector3Output) output).Vector3Value);
                        break;

                    case NodeFactory.VarType.Vector4:
                        if (Vector4List == null)
                            Vector4List = new Dictionary<Guid, UnityEngine.Vector4>();

                        Vector4List.Add(output.OutputGuid, ((Vector4Output) output).Vector4Value);
                        break;

                    case NodeFactory.VarType.Color:
                        if (Vector4List == null)
                            Vector4List = new Dictionary<Guid, UnityEngine.Vector4>();

                        Vector4List.Add(output.OutputGuid, ((ColorOutput) output).ColorValue);
                        break;

                    case NodeFactory.VarType.String:
                        if (StringList == null)
                            StringList = new Dictionary<Guid, string>();

                        StringList.Add(output.OutputGuid, ((StringOutput) output).StringValue);
                        break;
                    case NodeFactory.VarType.GameObject:
                        if (GameObjectReferenceList == null)
                            GameObjectReferenceList = new Dictionary<Guid, Guid>();

                        GameObjectReferenceList.Add(output.OutputGuid, ((GameObjectOutput) output).GameObjectValue);
                        break;
            }
        }
        
        /// <summary>
        /// Only wiring is saved for inputs; no input carries a value of its own.
        /// </summary>
        private static void SaveInputs(NodeBase node, NodeFileEntry nodeFileEntry)
        {
            foreach (var input in node.Inputs)
            {
                var inputEntry = new InputFileEntry
                {
                    Identity = input.InputGuid,
                    ConnectionGuid = input.OutputReference,
                    Type = input.Type
                };
                nodeFileEntry.Inputs.Add(inputEntry);
            }
        }

        
    }
}
