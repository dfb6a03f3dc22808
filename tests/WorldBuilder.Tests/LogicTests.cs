using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;
using Worldbuilder.Nodes.FileIO;
using Xunit;
using T = WorldBuilder.Nodes.NodeFactory.VarType;

/// <summary>Logic graphs written as .wbl files, loaded by the scene's logic runner when a location opens.</summary>
public class LogicTests
{
    /// <summary>A graph file being written: ports are given as type letters (&gt; flow, f float, i int, b bool, s text, 2 3 4 vectors, c colour, o object).</summary>
    class Graph
    {
        public readonly NodeFile File = new NodeFile { StringList = new(), IntList = new(), FloatList = new(), BoolList = new(), Vector4List = new() };

        static T Type(char c) => c switch
        {
            '>' => T.Flow, 'f' => T.Float, 'i' => T.Int, 'b' => T.Bool, 's' => T.String, '2' => T.Vector2,
            '3' => T.Vector3, '4' => T.Vector4, 'c' => T.Color, _ => T.GameObject
        };

        public NodeFileEntry Node(string classGuid, string inputs, string outputs, string extra = null, NodeBase.VarMode mode = NodeBase.VarMode.literal)
        {
            var entry = new NodeFileEntry
            {
                Identity = Guid.NewGuid(), ClassGuid = Guid.Parse(classGuid), ExtraDataStringId = NodeTree.INVALID_GUID,
                Title = "node " + File.NodeFileEntries.Count, VarMode = mode,
                Inputs = inputs.Select(c => new InputFileEntry { Identity = Guid.NewGuid(), Type = Type(c) }).ToList(),
                Outputs = outputs.Select(c => new OutputFileEntry { Identity = Guid.NewGuid(), Type = Type(c) }).ToList(),
            };
            if (extra != null)
                File.StringList[entry.ExtraDataStringId = Guid.NewGuid()] = extra;
            File.NodePosition[entry.Identity] = new Vector2(10 * File.NodeFileEntries.Count, 20);
            File.NodeFileEntries.Add(entry);
            return entry;
        }

        public static void Connect(NodeFileEntry from, int output, NodeFileEntry to, int input)
        {
            from.Outputs[output].ConnectionGuid = to.Inputs[input].Identity;
            to.Inputs[input].ConnectionGuid = from.Outputs[output].Identity;
        }

        public NodeFileEntry Value(string classGuid, char type, object value)
        {
            NodeFileEntry entry = Node(classGuid, "", type.ToString(), null, type == 'c' ? NodeBase.VarMode.editable : NodeBase.VarMode.literal);
            Guid id = entry.Outputs[0].Identity;
            switch (value)
            {
                case float f: File.FloatList[id] = f; break;
                case int i: File.IntList[id] = i; break;
                case bool b: File.BoolList[id] = b; break;
                case string s: File.StringList[id] = s; break;
                case Color c: File.Vector4List[id] = c; break;
            }
            return entry;
        }

        public NodeFileEntry Float(float value) => Value(FloatNode.NODE_GUID, 'f', value);
    }

    /// <summary>A node giving fixed vectors and object ids, to feed the nodes that read them.</summary>
    class Source : NodeBase
    {
        public override Guid NodeClassGuid => Guid.Empty;
        public override string NodeClassName => "Source";

        public Source(NodeTree tree, params Func<Guid, OutputBase>[] outputs) : base(tree, Guid.NewGuid())
        {
            foreach (var output in outputs)
                Outputs.Add(output(NodeInstanceGuid));
            tree.CompileIO();
        }
    }

    /// <summary>The scene's logic parts; a location opened here loads its graph through the reference provider.</summary>
    sealed class LogicScene : IDisposable
    {
        readonly TestScene m_Scene = new TestScene(
            ("ReferenceProvider", new[] { typeof(ReferenceProvider) }),
            ("SignalsManager", new[] { typeof(SignalsManager) }),
            ("ObjectManager", new[] { typeof(ObjectManager) }),
            ("LogicRunner", new[] { typeof(LogicRunner) }));

        public readonly List<string> Logs = new List<string>();

        public LogicScene() => Application.logMessageReceived += OnLog;

        void OnLog(string message, string stack, LogType type) => Logs.Add(message);

        public LogicRunner Runner => m_Scene.Get<LogicRunner>();
        public NodeTree Tree => Runner.LocationNodeTree;
        public string Folder => m_Scene.DataFolder;

        public Location Open(string name, Graph graph, params SignalBase[] signals)
        {
            var location = new Location(Folder, name);
            location.LocationData.Signals.AddRange(signals);
            if (graph != null)
                File.WriteAllText(location.LogicPath, JsonConvert.SerializeObject(graph.File));
            LocationManager.ChangeCurrentLocation(location);
            return location;
        }

        public void Simulate(int frames)
        {
            Runner.SetRunTree(true);
            for (int i = 0; i < frames; i++)
                FrameLoop.Step();
            Runner.SetRunTree(false);
        }

        public TOutput Output<TOutput>(NodeFileEntry entry, int index) where TOutput : OutputBase =>
            (TOutput)Tree.FindOutput(entry.Outputs[index].Identity);

        public ObjectIdentifierData PlaceObject(string name)
        {
            var data = new GameObject(name).AddComponent<ObjectIdentifierData>();
            ObjectManager.Instance.RegisterObject(data);
            return data;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            LocationManager.ChangeCurrentLocation(null);
            m_Scene.Dispose();
        }
    }

    /// <summary>Everything a saved graph holds, with extra data by its text; values only of the given outputs when asked.</summary>
    static string Canon(NodeFile file, ISet<Guid> valuesOf = null)
    {
        var extraKeys = new HashSet<Guid>(file.NodeFileEntries.Select(e => e.ExtraDataStringId));
        var lines = new List<string>();
        foreach (var e in file.NodeFileEntries.OrderBy(e => e.Identity))
        {
            string extra = e.ExtraDataStringId == NodeTree.INVALID_GUID ? "-" : file.StringList[e.ExtraDataStringId];
            lines.Add($"{e.ClassGuid} {e.Identity} {e.GroupGuid} {e.Title} {e.VarMode} {extra} pos {file.NodePosition[e.Identity]}");
            lines.AddRange(e.Inputs.Select(p => $"  in {p.Identity} {p.ConnectionGuid} {p.Type}"));
            lines.AddRange(e.Outputs.Select(p => $"  out {p.Identity} {p.ConnectionGuid} {p.Type}"));
        }
        var values = new IEnumerable<KeyValuePair<Guid, object>>[]
        {
            file.FloatList?.Select(p => new KeyValuePair<Guid, object>(p.Key, p.Value)), file.IntList?.Select(p => new KeyValuePair<Guid, object>(p.Key, p.Value)),
            file.BoolList?.Select(p => new KeyValuePair<Guid, object>(p.Key, p.Value)), file.Vector4List?.Select(p => new KeyValuePair<Guid, object>(p.Key, p.Value)),
            file.StringList?.Where(p => !extraKeys.Contains(p.Key)).Select(p => new KeyValuePair<Guid, object>(p.Key, p.Value)),
        };
        lines.AddRange(values.Where(v => v != null).SelectMany(v => v).Where(p => valuesOf == null || valuesOf.Contains(p.Key))
            .OrderBy(p => p.Key).Select(p => $"value {p.Key} {p.Value}"));
        return string.Join("\n", lines);
    }

    static NodeFile Save(LogicScene scene)
    {
        scene.Runner.SaveNodeTree(scene.Tree);
        return NodeFile.LoadFromJsonString(File.ReadAllText(scene.Runner.LocationNodeFilePath));
    }

    [Fact]
    public void AGraphSavedAndLoadedAgainKeepsNodesPortsConnectionsValuesChoicesAndPositions()
    {
        using var scene = new LogicScene();
        var door = new BoolSignal("Door", false);
        var g = new Graph();
        var update = g.Node(UpdateNode.NODE_GUID, "", ">f");
        var add = g.Node(AddFloatNode.NODE_GUID, ">ff", ">f");
        var (x, y) = (g.Float(1.5f), g.Float(2f));
        var compare = g.Node(CompareFloatNode.NODE_GUID, ">ff", ">b", "<=");
        var function = g.Node(MathFunction1Node.NODE_GUID, ">f", ">f", "deg asin");
        var write = g.Node(BoolSignalNode.NODE_GUID, ">b", ">b", door.Id.ToString());
        var values = new[] { g.Value(IntNode.NODE_GUID, 'i', 7), g.Value(BoolNode.NODE_GUID, 'b', true), g.Value(ColorNode.NODE_GUID, 'c', Color.yellow),
            g.Value(StringNode.NODE_GUID, 's', "hello") };
        Graph.Connect(update, 0, add, 0);
        Graph.Connect(x, 0, add, 1);
        Graph.Connect(y, 0, add, 2);
        Graph.Connect(add, 0, compare, 0);
        Graph.Connect(add, 1, compare, 1);
        Graph.Connect(x, 0, compare, 2);
        Graph.Connect(compare, 0, function, 0);
        Graph.Connect(compare, 1, write, 1);
        Graph.Connect(function, 0, write, 0);
        scene.Open("Park", g, door);

        Assert.Equal(Path.Combine(scene.Folder, "Park.wbl"), scene.Runner.LocationNodeFilePath);
        Assert.Equal(11, scene.Tree.NodeList.Count);
        NodeFile saved = Save(scene);
        var written = new HashSet<Guid>(g.File.FloatList.Keys.Concat(g.File.IntList.Keys).Concat(g.File.BoolList.Keys).Concat(g.File.Vector4List.Keys)
            .Concat(values[3].Outputs.Select(o => o.Identity)));
        Assert.Equal(Canon(g.File, written), Canon(saved, written));

        scene.Open("Park", null, door);
        Assert.Equal(Canon(saved), Canon(Save(scene)));
    }

    [Fact]
    public void AMissingGraphFileGivesAnEmptyGraphAndSavingWritesItWhereItWasLoadedFrom()
    {
        using var scene = new LogicScene();
        Location location = scene.Open("Empty", null);
        Assert.Empty(scene.Tree.NodeList);

        scene.Runner.SaveNodeTree(scene.Tree);
        Assert.Empty(NodeFile.LoadFromJsonString(File.ReadAllText(location.LogicPath)).NodeFileEntries);

        var g = new Graph();
        g.Node(UpdateNode.NODE_GUID, "", ">f");
        string other = Path.Combine(scene.Folder, "other.wbl");
        File.WriteAllText(other, JsonConvert.SerializeObject(g.File));
        File.Delete(location.LogicPath);
        scene.Runner.LoadLogicFileLocal(other, scene.Tree.ReferenceProvider);
        scene.Runner.SaveNodeTree(scene.Tree);
        Assert.False(File.Exists(location.LogicPath));
        Assert.Single(NodeFile.LoadFromJsonString(File.ReadAllText(other)).NodeFileEntries);
    }

    [Fact]
    public void WhileSimulationIsOnEachFrameRunsTheFlowFromUpdateNodeToNode()
    {
        using var scene = new LogicScene();
        var g = new Graph();
        var update = g.Node(UpdateNode.NODE_GUID, "", ">f");
        var add = g.Node(AddFloatNode.NODE_GUID, ">ff", ">f");
        var debug = g.Node(DebugNode.NODE_GUID, ">s", ">");
        Graph.Connect(update, 0, add, 0);
        Graph.Connect(g.Float(1.5f), 0, add, 1);
        Graph.Connect(update, 1, add, 2);
        Graph.Connect(add, 0, debug, 0);
        Graph.Connect(add, 1, debug, 1);
        scene.Open("Loop", g);
        var changes = new List<bool>();
        scene.Runner.OnIsRunningChanged += changes.Add;
        string sum = (1.5f + Time.deltaTime).ToString(System.Globalization.CultureInfo.InvariantCulture);

        FrameLoop.Step();
        Assert.DoesNotContain(sum, scene.Logs);
        scene.Runner.ToggleSimulationMode();
        Assert.True(scene.Runner.IsRunning);
        FrameLoop.Step();
        FrameLoop.Step();
        scene.Runner.ToggleSimulationMode();
        FrameLoop.Step();

        Assert.Equal(2, scene.Logs.Count(l => l == sum));
        Assert.Equal(new[] { true, false }, changes);
        Assert.Contains("Logic is RUNNING", scene.Logs);
        Assert.Contains("Logic is STOPPED", scene.Logs);
    }

    [Fact]
    public void ArithmeticComparisonsAndMathFunctionsGiveTheirResults()
    {
        using var scene = new LogicScene();
        var g = new Graph();
        NodeFileEntry last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        NodeFileEntry Chain(NodeFileEntry node, params NodeFileEntry[] inputs)
        {
            Graph.Connect(last, 0, node, 0);
            for (int i = 0; i < inputs.Length; i++)
                Graph.Connect(inputs[i], 0, node, i + 1);
            return last = node;
        }
        var multiply = Chain(g.Node(MultiplyNode.NODE_GUID, ">ff", ">f"), g.Value(IntNode.NODE_GUID, 'i', 3), g.Float(2.5f));
        var scaleV2 = Chain(g.Node(ScalarMultiplyV2Node.NODE_GUID, ">f2", ">2"), g.Float(2f));
        var scaleV3 = Chain(g.Node(ScalarMultiplyV3Node.NODE_GUID, ">f3", ">3"), g.Float(2f));
        var addV3 = Chain(g.Node(AddVector3Node.NODE_GUID, ">33", ">3"));
        var lerpV3 = Chain(g.Node(LerpVector3.NODE_GUID, ">33f", ">3"));
        var lerpV4 = Chain(g.Node(LerpVector4.NODE_GUID, ">44f", ">4"), g.Value(ColorNode.NODE_GUID, 'c', new Color(1, 0, 0, 1)));
        var slerp = Chain(g.Node(SlerpVector4.NODE_GUID, ">44f", ">4"));
        foreach (var node in new[] { lerpV3, lerpV4, slerp })
            Graph.Connect(g.Float(0.5f), 0, node, 3);
        var operators = new[] { "<", ">", "<=", ">=", "==" };
        var compares = operators.Select(op => Chain(g.Node(CompareFloatNode.NODE_GUID, ">ff", ">b", op), g.Float(1), g.Float(2))).ToList();
        compares.Add(Chain(g.Node(CompareFloatNode.NODE_GUID, ">ff", ">b", "=="), g.Float(2), g.Float(2)));
        var functions = new (string Name, float X, float Result)[]
        {
            ("rad sin", Mathf.PI / 2, 1), ("rad cos", 0, 1), ("rad tan", Mathf.PI / 4, 1), ("rad asin", 1, Mathf.PI / 2), ("rad acos", 0, Mathf.PI / 2),
            ("rad atan", 1, Mathf.PI / 4), ("deg sin", 90, 1), ("deg cos", 60, 0.5f), ("deg tan", 45, 1), ("deg asin", 1, 90), ("deg acos", 0.5f, 60),
            ("deg atan", 1, 45), ("deg to rad", 180, Mathf.PI), ("rad to deg", Mathf.PI, 180), ("log10", 1000, 3), ("ln", 7.389056f, 2), ("* PI", 2, 2 * Mathf.PI),
            ("Abs", -3, 3),
        };
        var functionNodes = functions.Select(f => Chain(g.Node(MathFunction1Node.NODE_GUID, ">f", ">f", f.Name), g.Float(f.X))).ToList();
        var v2 = Guid.NewGuid();
        var v3 = (a: Guid.NewGuid(), b: Guid.NewGuid());
        var q = (a: Guid.NewGuid(), b: Guid.NewGuid());
        scaleV2.Inputs[2].ConnectionGuid = v2;
        scaleV3.Inputs[2].ConnectionGuid = addV3.Inputs[1].ConnectionGuid = lerpV3.Inputs[1].ConnectionGuid = v3.a;
        addV3.Inputs[2].ConnectionGuid = lerpV3.Inputs[2].ConnectionGuid = v3.b;
        lerpV4.Inputs[2].ConnectionGuid = slerp.Inputs[1].ConnectionGuid = q.a;
        slerp.Inputs[2].ConnectionGuid = q.b;
        scene.Open("Math", g);
        float s = Mathf.Sqrt(0.5f);
        new Source(scene.Tree, o => new Vector2Output(scene.Tree, o, v2, () => new Vector2(1, -2)),
            o => new Vector3Output(scene.Tree, o, v3.a, () => new Vector3(1, 2, 3)), o => new Vector3Output(scene.Tree, o, v3.b, () => new Vector3(3, 0, -1)),
            o => new Vector4Output(scene.Tree, o, q.a, () => new Vector4(0, 0, 0, 1)), o => new Vector4Output(scene.Tree, o, q.b, () => new Vector4(0, s, 0, s)));

        scene.Simulate(1);

        Assert.Equal(7.5f, scene.Output<FloatOutput>(multiply, 1).FloatValue);
        Assert.Equal("(2.00, -4.00)", scene.Output<Vector2Output>(scaleV2, 1).Vector2Value.ToString());
        Assert.Equal("(2.00, 4.00, 6.00)", scene.Output<Vector3Output>(scaleV3, 1).Vector3Value.ToString());
        Assert.Equal("(4.00, 2.00, 2.00)", scene.Output<Vector3Output>(addV3, 1).Vector3Value.ToString());
        Assert.Equal("(2.00, 1.00, 1.00)", scene.Output<Vector3Output>(lerpV3, 1).Vector3Value.ToString());
        Assert.Equal("(0.50, 0.00, 0.00, 1.00)", scene.Output<Vector4Output>(lerpV4, 1).Vector4Value.ToString());
        Assert.Equal("(0.00, 0.38, 0.00, 0.92)", scene.Output<Vector4Output>(slerp, 1).Vector4Value.ToString());
        Assert.Equal(new[] { true, false, true, false, false, true }, compares.Select(c => scene.Output<BoolOutput>(c, 1).BoolValue));
        for (int i = 0; i < functions.Length; i++)
            Assert.True(Math.Abs(functions[i].Result - scene.Output<FloatOutput>(functionNodes[i], 1).FloatValue) < 1e-4, functions[i].Name);
    }
}
