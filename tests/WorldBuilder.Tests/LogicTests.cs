/*
 * Writes logic graphs into NodeFile objects with Graph, saves them as JSON for a location and
 * loads them into the LogicRunner's NodeTree through LogicScene. The tests then inspect the tree,
 * save it again or run frames and read node outputs. Source adds outputs at run time under fixed
 * guids, so inputs whose ConnectionGuid was set to those loose guids get vectors and object ids
 * the file itself doesn't carry. Canon turns a NodeFile into sorted text, so saved and expected
 * files compare regardless of entry order. Open has to run before Tree, Output, Save or Source are
 * used.
 */
using System;
using System.Collections;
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

/// <summary>Logic graphs written as .wbl files, loaded by the scene's logic runner when a location opens.</summary>
public class LogicTests
{
    /// <summary>A graph file being written; ports are type letters in VarType order: &gt; flow, f i b s, 2 3 4 vectors, c colour, o object.</summary>
    internal class Graph
    {
        /// <summary>
        /// All five value lists start empty, so Node and Value can store into them without null
        /// checks.
        /// </summary>
        public readonly NodeFile File = new NodeFile { StringList = new(), IntList = new(), FloatList = new(), BoolList = new(), Vector4List = new() };
        /// <summary>
        /// The tail of the flow chain that Then connects from. It has to be set, usually to an
        /// Update node, before the first Then.
        /// </summary>
        public NodeFileEntry Last;

        /// <summary>
        /// Each port letter's index in "&gt;fibs234co" becomes its VarType, so "&gt;ff" gives a
        /// flow port followed by two float ports. The title numbers nodes in the order they were
        /// added.
        /// </summary>
        public NodeFileEntry Node(string classGuid, string inputs, string outputs, string extra = null, NodeBase.VarMode mode = NodeBase.VarMode.literal)
        {
            var entry = new NodeFileEntry
            {
                Identity = Guid.NewGuid(), ClassGuid = Guid.Parse(classGuid), ExtraDataStringId = NodeTree.INVALID_GUID,
                Title = "node " + File.NodeFileEntries.Count, VarMode = mode,
                Inputs = inputs.Select(c => new InputFileEntry { Identity = Guid.NewGuid(), Type = (NodeFactory.VarType)">fibs234co".IndexOf(c) }).ToList(),
                Outputs = outputs.Select(c => new OutputFileEntry { Identity = Guid.NewGuid(), Type = (NodeFactory.VarType)">fibs234co".IndexOf(c) }).ToList(),
            };
            // Extra text is stored in StringList under a fresh guid kept in ExtraDataStringId.
            // Without extra text the id stays NodeTree.INVALID_GUID, which is how Canon tells the
            // two cases apart.
            if (extra != null)
                File.StringList[entry.ExtraDataStringId = Guid.NewGuid()] = extra;
            int n = File.NodeFileEntries.Count;
            // Four nodes per row, 200 apart across and 150 down. The sixth node (n = 5) lands at
            // (300,250).
            File.NodePosition[entry.Identity] = new Vector2(100 + 200 * (n % 4), 100 + 150 * (n / 4));
            File.NodeFileEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// A link is written on both ends: the output stores the input's identity and the input
        /// stores the output's identity.
        /// </summary>
        public static void Connect(NodeFileEntry from, int output, NodeFileEntry to, int input) =>
            (from.Outputs[output].ConnectionGuid, to.Inputs[input].ConnectionGuid) = (to.Inputs[input].Identity, from.Outputs[output].Identity);

        /// <summary>Adds the node to the flow after the last one, its value inputs fed by the sources' first outputs.</summary>
        public NodeFileEntry Then(NodeFileEntry node, params NodeFileEntry[] sources)
        {
            // The node's input 0 is taken as its flow input, fed from output 0 of Last. Sources
            // fill inputs 1, 2 and so on from their output 0, so Then(add, x, y) links x to input
            // 1 and y to input 2.
            Connect(Last, 0, node, 0);
            for (int i = 0; i < sources.Length; i++)
                Connect(sources[i], 0, node, i + 1);
            return Last = node;
        }

        public NodeFileEntry Value(string classGuid, char type, object value)
        {
            // Colour values use editable mode, while every other type uses literal.
            NodeFileEntry entry = Node(classGuid, "", type.ToString(), null, type == 'c' ? NodeBase.VarMode.editable : NodeBase.VarMode.literal);
            // Any letter other than f, i, b or s, colours included, stores its value in
            // Vector4List.
            IDictionary values = type switch { 'f' => File.FloatList, 'i' => File.IntList, 'b' => File.BoolList, 's' => File.StringList, _ => File.Vector4List };
            // The value is keyed by the node's single output port, and a Color is converted to
            // Vector4 first.
            values[entry.Outputs[0].Identity] = value is Color color ? (Vector4)color : value;
            return entry;
        }

        public NodeFileEntry Float(float value) => Value(FloatNode.NODE_GUID, 'f', value);
    }

    /// <summary>A node giving fixed vectors and object ids to the inputs that reference its outputs.</summary>
    internal class Source : NodeBase
    {
        public override Guid NodeClassGuid => Guid.Empty;
        public override string NodeClassName => "Source";

        public Source(NodeTree tree, params Func<Guid, OutputBase>[] outputs) : base(tree, Guid.NewGuid())
        {
            // Each factory gets this node's instance guid and returns an output. CompileIO then
            // runs on the tree, after which the tests expect inputs referencing those output guids
            // to read these values.
            Outputs.AddRange(outputs.Select(output => output(NodeInstanceGuid)));
            tree.CompileIO();
        }
    }

    /// <summary>The scene's logic parts and more; a location opened here loads its graph through the reference provider.</summary>
    internal sealed class LogicScene : IDisposable
    {
        public readonly TestScene Scene;
        /// <summary>
        /// Collects every message Unity logs while the scene is alive, and the tests search it for
        /// what Debug nodes printed.
        /// </summary>
        public readonly List<string> Logs = new List<string>();

        public LogicScene(params (string Name, Type[] Components)[] more)
        {
            // The fixed parts are a reference provider, signals, objects, the logic runner and a
            // loading screen, followed by any extra parts the test names.
            Scene = new TestScene(new[]
            {
                ("ReferenceProvider", new[] { typeof(ReferenceProvider) }), ("SignalsManager", new[] { typeof(SignalsManager) }),
                ("ObjectManager", new[] { typeof(ObjectManager) }), ("LogicRunner", new[] { typeof(LogicRunner) }),
                ("Loading", new[] { typeof(UnityEngine.UIElements.UIDocument), typeof(WorldBuilder.UI.UILoadingScreenController) }),
            }.Concat(more).ToArray());
            // Unsubscribed in Dispose, so a later test's log isn't filled by an earlier scene.
            Application.logMessageReceived += OnLog;
        }
        void OnLog(string message, string stack, LogType type) => Logs.Add(message);

        public LogicRunner Runner => Scene.Get<LogicRunner>();
        /// <summary>
        /// The tree of the current location, available only after Open.
        /// </summary>
        public NodeTree Tree => Runner.LocationNodeTree;

        /// <summary>
        /// Signals are added to the location data before the location becomes current, so the graph
        /// load can find them. With a null graph the existing .wbl is left in place, so reopening
        /// reloads whatever the last Save wrote.
        /// </summary>
        public Location Open(string name, Graph graph, params SignalBase[] signals)
        {
            var location = new Location(Scene.DataFolder, name);
            location.LocationData.Signals.AddRange(signals);
            if (graph != null)
                File.WriteAllText(location.LogicPath, JsonConvert.SerializeObject(graph.File));
            LocationManager.ChangeCurrentLocation(location);
            return location;
        }

        public void Simulate(int frames)
        {
            Runner.SetRunTree(true);
            // Each stepped frame runs the graph once, and the runner is stopped again afterwards
            // so no later frame runs it.
            Enumerable.Range(0, frames).ToList().ForEach(_ => FrameLoop.Step());
            Runner.SetRunTree(false);
        }

        /// <summary>
        /// Looks an output up by the port identity from the file, which depends on identities
        /// surviving the load.
        /// </summary>
        public TOutput Output<TOutput>(NodeFileEntry entry, int index) where TOutput : OutputBase => (TOutput)Tree.FindOutput(entry.Outputs[index].Identity);

        public ObjectIdentifierData PlaceObject(string name)
        {
            var data = new GameObject(name).AddComponent<ObjectIdentifierData>();
            // Registered with ObjectManager, so the object's Guid can be passed through
            // GameObjectOutput and resolved by nodes.
            ObjectManager.Instance.RegisterObject(data);
            return data;
        }

        public NodeFile Save()
        {
            // Reads the file back from LocationNodeFilePath, the path the runner last loaded from,
            // which the missing-file test checks is where saving goes.
            Runner.SaveNodeTree(Tree);
            return NodeFile.LoadFromJsonString(File.ReadAllText(Runner.LocationNodeFilePath));
        }

        public void Dispose()
        {
            // Stops the runner and clears the current location before disposing the scene whose
            // parts those calls use.
            Application.logMessageReceived -= OnLog;
            Runner.SetRunTree(false);
            LocationManager.ChangeCurrentLocation(null);
            Scene.Dispose();
        }
    }

    /// <summary>Everything a saved graph holds, extra data by its text; values only of the given outputs when asked.</summary>
    static string Canon(NodeFile file, ISet<Guid> valuesOf = null)
    {
        // Extra-data strings already appear inline on their node's line, so their keys are dropped
        // from the value lines.
        var extraKeys = file.NodeFileEntries.Select(e => e.ExtraDataStringId).ToHashSet();
        var lines = new List<string>();
        // Ordering by identity makes the text independent of entry order in the file.
        foreach (var e in file.NodeFileEntries.OrderBy(e => e.Identity))
        {
            string extra = e.ExtraDataStringId == NodeTree.INVALID_GUID ? "-" : file.StringList[e.ExtraDataStringId];
            lines.Add($"{e.ClassGuid} {e.Identity} {e.GroupGuid} {e.Title} {e.VarMode} {extra} at {file.NodePosition[e.Identity]}");
            lines.AddRange(e.Inputs.Select(p => $" in {p.Identity} {p.ConnectionGuid} {p.Type}").Concat(e.Outputs.Select(p => $" out {p.Identity} {p.ConnectionGuid} {p.Type}")));
        }
        // Missing lists are skipped. Each value line starts with its key in the 36-character guid
        // form, which Guid.Parse reads back for filtering, and valuesOf, when given, keeps only
        // those keys.
        var values = new IDictionary[] { file.FloatList, file.IntList, file.BoolList, file.Vector4List, file.StringList }.Where(d => d != null)
            .SelectMany(d => d.Keys.Cast<Guid>().Select(key => $"{key} = {d[key]}")).Where(l => !extraKeys.Contains(Guid.Parse(l[..36])) && (valuesOf == null || valuesOf.Contains(Guid.Parse(l[..36]))));
        return string.Join("\n", lines.Concat(values.OrderBy(l => l)));
    }

    [Fact]
    public void AGraphSavedAndLoadedAgainKeepsNodesPortsConnectionsValuesChoicesAndPositions()
    {
        using var scene = new LogicScene();
        var door = new BoolSignal("Door", false);
        var g = new Graph();
        var (x, y) = (g.Float(1.5f), g.Float(2f));
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        // The flow runs update, add, compare, asin and the door signal. Together with the value
        // and setter nodes that makes 12 value and flow nodes plus 4 setters, the 16 checked after
        // loading.
        var add = g.Then(g.Node(AddFloatNode.NODE_GUID, ">ff", ">f"), x, y);
        var compare = g.Then(g.Node(CompareFloatNode.NODE_GUID, ">ff", ">b", "<="));
        Graph.Connect(add, 1, compare, 1);
        Graph.Connect(x, 0, compare, 2);
        g.Then(g.Node(MathFunction1Node.NODE_GUID, ">f", ">f", "deg asin"));
        Graph.Connect(compare, 1, g.Then(g.Node(BoolSignalNode.NODE_GUID, ">b", ">b", door.Id.ToString())), 1);
        var text = g.Value(StringNode.NODE_GUID, 's', "hello");
        var seven = g.Value(IntNode.NODE_GUID, 'i', 7);
        var yes = g.Value(BoolNode.NODE_GUID, 'b', true);
        g.Value(ColorNode.NODE_GUID, 'c', Color.yellow);
        foreach (var (source, cls, type) in new[] { (seven, IntNode.NODE_GUID, "i"), (g.Float(3), FloatNode.NODE_GUID, "f"), (yes, BoolNode.NODE_GUID, "b"), (text, StringNode.NODE_GUID, "s") })
            Graph.Connect(source, 0, g.Node(cls, type, "", null, NodeBase.VarMode.setter), 0);
        scene.Open("Park", g, door);

        Assert.Equal(Path.Combine(scene.Scene.DataFolder, "Park.wbl"), scene.Runner.LocationNodeFilePath);
        Assert.Equal(16, scene.Tree.NodeList.Count);
        NodeFile saved = scene.Save();
        // Limits the first comparison to values the test wrote itself. The string list adds only
        // the text output, since other StringList keys hold extra data.
        var written = new IDictionary[] { g.File.FloatList, g.File.IntList, g.File.BoolList, g.File.Vector4List }.SelectMany(d => d.Keys.Cast<Guid>())
            .Append(text.Outputs[0].Identity).ToHashSet();
        Assert.Equal(Canon(g.File, written), Canon(saved, written));

        // Reopening with a null graph reloads the saved file, and saving that must give exactly
        // the same text, all values included.
        scene.Open("Park", null, door);
        Assert.Equal(Canon(saved), Canon(scene.Save()));
    }

    [Fact]
    public void ASignalNodeBuiltBeforeItsSignalExistsReadsFalseUntilTheGraphLoadsAgain()
    {
        using var scene = new LogicScene();
        var door = new BoolSignal("Door", false);
        var g = new Graph();
        var read = g.Node(BoolSignalNode.NODE_GUID, ">b", ">b", door.Id.ToString());
        scene.Open("Late", g);
        // The signal reaches the manager only after the graph has loaded, so the node built
        // earlier still reads false even after the value changes.
        SignalsManager.Instance.Add(door);
        door.ChangeValue(true);
        Assert.False(scene.Output<BoolOutput>(read, 1).BoolValue);

        // Passing the door in the location data and reloading lets the node find it, and then it
        // reads true.
        scene.Open("Late", null, door);
        Assert.True(scene.Output<BoolOutput>(read, 1).BoolValue);
    }

    [Fact]
    public void AMissingGraphFileGivesAnEmptyGraphAndSavingWritesItWhereItWasLoadedFrom()
    {
        using var scene = new LogicScene();
        Location location = scene.Open("Empty", null);
        // A location without a .wbl loads an empty tree, and saving it writes a file with no
        // entries.
        Assert.Empty(scene.Tree.NodeList);
        Assert.Empty(scene.Save().NodeFileEntries);

        var g = new Graph();
        g.Node(UpdateNode.NODE_GUID, "", ">f");
        string other = Path.Combine(scene.Scene.DataFolder, "other.wbl");
        File.WriteAllText(other, JsonConvert.SerializeObject(g.File));
        // The location's file is deleted, so that its staying absent after the next save shows the
        // graph went back to other.wbl.
        File.Delete(location.LogicPath);
        scene.Runner.LoadLogicFileLocal(other, scene.Tree.ReferenceProvider);
        Assert.Single(scene.Save().NodeFileEntries);
        Assert.False(File.Exists(location.LogicPath));
    }

    [Fact]
    public void WhileSimulationIsOnEachFrameRunsTheFlowFromUpdateNodeToNode()
    {
        using var scene = new LogicScene();
        var g = new Graph();
        var update = g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        // Add takes 1.5 on input 1 and, by the Connect below, Update's output 1 on input 2. Its
        // sum is logged by the Debug node.
        var add = g.Then(g.Node(AddFloatNode.NODE_GUID, ">ff", ">f"), g.Float(1.5f));
        Graph.Connect(update, 1, add, 2);
        Graph.Connect(add, 1, g.Then(g.Node(DebugNode.NODE_GUID, ">s", ">")), 1);
        scene.Open("Loop", g);
        var changes = new List<bool>();
        scene.Runner.OnIsRunningChanged += changes.Add;
        // Formatted with the invariant culture so it compares with the logged text regardless of
        // the machine's locale.
        string sum = (1.5f + Time.deltaTime).ToString(System.Globalization.CultureInfo.InvariantCulture);

        // The first frame runs while stopped, the next two while running and the last after
        // stopping, so the sum must be logged exactly twice.
        FrameLoop.Step();
        scene.Runner.ToggleSimulationMode();
        Assert.True(scene.Runner.IsRunning);
        FrameLoop.Step();
        FrameLoop.Step();
        scene.Runner.ToggleSimulationMode();
        FrameLoop.Step();

        Assert.Equal(2, scene.Logs.Count(l => l == sum));
        Assert.Equal(new[] { true, false }, changes);
        Assert.Equal(new[] { "Logic is RUNNING", "Logic is STOPPED" }, scene.Logs.Where(l => l.StartsWith("Logic is")));
    }

    [Fact]
    public void ArithmeticComparisonsAndMathFunctionsGiveTheirResults()
    {
        using var scene = new LogicScene();
        var g = new Graph();
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        // The int 3 feeds a float input, giving 3 × 2.5 = 7.5.
        var multiply = g.Then(g.Node(MultiplyNode.NODE_GUID, ">ff", ">f"), g.Value(IntNode.NODE_GUID, 'i', 3), g.Float(2.5f));
        var scaleV2 = g.Then(g.Node(ScalarMultiplyV2Node.NODE_GUID, ">f2", ">2"), g.Float(2f));
        var scaleV3 = g.Then(g.Node(ScalarMultiplyV3Node.NODE_GUID, ">f3", ">3"), g.Float(2f));
        var addV3 = g.Then(g.Node(AddVector3Node.NODE_GUID, ">33", ">3"));
        var lerpV3 = g.Then(g.Node(LerpVector3.NODE_GUID, ">33f", ">3"));
        var lerpV4 = g.Then(g.Node(LerpVector4.NODE_GUID, ">44f", ">4"), g.Value(ColorNode.NODE_GUID, 'c', new Color(1, 0, 0, 1)));
        var slerp = g.Then(g.Node(SlerpVector4.NODE_GUID, ">44f", ">4"));
        // Each lerp and slerp gets its own 0.5 factor on input 3.
        foreach (var node in new[] { lerpV3, lerpV4, slerp })
            Graph.Connect(g.Float(0.5f), 0, node, 3);
        // Comparing 1 with 2 under <, >, <=, >= and == gives true, false, true, false and false.
        // The appended 2 == 2 gives true.
        var compares = new[] { "<", ">", "<=", ">=", "==" }.Select(op => g.Then(g.Node(CompareFloatNode.NODE_GUID, ">ff", ">b", op), g.Float(1), g.Float(2)))
            .Append(g.Then(g.Node(CompareFloatNode.NODE_GUID, ">ff", ">b", "=="), g.Float(2), g.Float(2))).ToList();
        var functions = new (string Name, float X, float Result)[]
        {
            ("rad sin", Mathf.PI / 2, 1), ("rad cos", 0, 1), ("rad tan", Mathf.PI / 4, 1), ("rad asin", 1, Mathf.PI / 2), ("rad acos", 0, Mathf.PI / 2),
            ("rad atan", 1, Mathf.PI / 4), ("deg sin", 90, 1), ("deg cos", 60, 0.5f), ("deg tan", 45, 1), ("deg asin", 1, 90), ("deg acos", 0.5f, 60),
            ("deg atan", 1, 45), ("deg to rad", 180, Mathf.PI), ("rad to deg", Mathf.PI, 180), ("log10", 1000, 3), ("ln", 7.389056f, 2), ("* PI", 2, 2 * Mathf.PI),
            ("Abs", -3, 3),
        };
        var functionNodes = functions.Select(f => g.Then(g.Node(MathFunction1Node.NODE_GUID, ">f", ">f", f.Name), g.Float(f.X))).ToList();
        // Loose guids for vector inputs that the file cannot feed. The Source built after Open
        // supplies them.
        var (v2, v3a, v3b, q1, q2) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        scaleV2.Inputs[2].ConnectionGuid = v2;
        scaleV3.Inputs[2].ConnectionGuid = addV3.Inputs[1].ConnectionGuid = lerpV3.Inputs[1].ConnectionGuid = v3a;
        addV3.Inputs[2].ConnectionGuid = lerpV3.Inputs[2].ConnectionGuid = v3b;
        lerpV4.Inputs[2].ConnectionGuid = slerp.Inputs[1].ConnectionGuid = q1;
        slerp.Inputs[2].ConnectionGuid = q2;
        scene.Open("Math", g);
        NodeTree tree = scene.Tree;
        float s = Mathf.Sqrt(0.5f);
        // v2 = (1,-2), v3a = (1,2,3) and v3b = (3,0,-1). q1 is the identity rotation and q2 is 90°
        // about y.
        new Source(tree, o => new Vector2Output(tree, o, v2, () => new Vector2(1, -2)), o => new Vector3Output(tree, o, v3a, () => new Vector3(1, 2, 3)),
            o => new Vector3Output(tree, o, v3b, () => new Vector3(3, 0, -1)), o => new Vector4Output(tree, o, q1, () => new Vector4(0, 0, 0, 1)),
            o => new Vector4Output(tree, o, q2, () => new Vector4(0, s, 0, s)));

        scene.Simulate(1);

        Assert.Equal(7.5f, scene.Output<FloatOutput>(multiply, 1).FloatValue);
        // 2 × (1,-2) = (2,-4).
        Assert.Equal("(2.00, -4.00)", scene.Output<Vector2Output>(scaleV2, 1).Vector2Value.ToString());
        // Expected results: 2 × v3a = (2,4,6), v3a + v3b = (4,2,2), and halfway from v3a to v3b =
        // (2,1,1).
        Assert.Equal(new[] { "(2.00, 4.00, 6.00)", "(4.00, 2.00, 2.00)", "(2.00, 1.00, 1.00)" },
            new[] { scaleV3, addV3, lerpV3 }.Select(n => scene.Output<Vector3Output>(n, 1).Vector3Value.ToString()));
        // Halfway from red (1,0,0,1) to q1 (0,0,0,1) is (0.5,0,0,1). Halfway by slerp from
        // identity to 90° about y is 45°, giving (0, sin 22.5°, 0, cos 22.5°) ≈ (0, 0.38, 0,
        // 0.92).
        Assert.Equal(new[] { "(0.50, 0.00, 0.00, 1.00)", "(0.00, 0.38, 0.00, 0.92)" },
            new[] { lerpV4, slerp }.Select(n => scene.Output<Vector4Output>(n, 1).Vector4Value.ToString()));
        Assert.Equal(new[] { true, false, true, false, false, true }, compares.Select(c => scene.Output<BoolOutput>(c, 1).BoolValue));
        for (int i = 0; i < functions.Length; i++)
            Assert.True(Math.Abs(functions[i].Result - scene.Output<FloatOutput>(functionNodes[i], 1).FloatValue) < 1e-4, functions[i].Name);
    }

    [Fact]
    public void SceneObjectNodesCompareRotateAndPassTheirObjectOn()
    {
        using var scene = new LogicScene();
        var g = new Graph();
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        // Both compare nodes get object a on input 1. "same" also gets a on input 2 and so gives
        // true, while "other" gets b and gives false.
        var (same, other) = (g.Then(g.Node(CompareObjectsNode.NODE_GUID, ">oo", ">b")), g.Then(g.Node(CompareObjectsNode.NODE_GUID, ">oo", ">b")));
        // Rotate inputs after the flow port are an object, an angle and three vectors. "turn" sets
        // only the vector at input 3, while "orbit" sets those at inputs 4 and 5.
        var (turn, orbit) = (g.Then(g.Node(RotateNode.NODE_GUID, ">of333", ">o")), g.Then(g.Node(RotateNode.NODE_GUID, ">of333", ">o")));
        g.Then(g.Node(RotateNode.NODE_GUID, ">of333", ">o"));
        Graph.Connect(turn, 1, g.Then(g.Node(DebugNode.NODE_GUID, ">s", ">")), 1);
        Graph.Connect(g.Float(90), 0, turn, 2);
        // The orbit angle comes from an int output, 90.
        Graph.Connect(g.Value(IntNode.NODE_GUID, 'i', 90), 0, orbit, 2);
        var (a, b, up, origin) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        same.Inputs[1].ConnectionGuid = same.Inputs[2].ConnectionGuid = other.Inputs[1].ConnectionGuid = turn.Inputs[1].ConnectionGuid = a;
        other.Inputs[2].ConnectionGuid = orbit.Inputs[1].ConnectionGuid = b;
        turn.Inputs[3].ConnectionGuid = orbit.Inputs[4].ConnectionGuid = up;
        orbit.Inputs[5].ConnectionGuid = origin;
        scene.Open("Objects", g);
        ObjectIdentifierData objectA = scene.PlaceObject("A"), objectB = scene.PlaceObject("B");
        objectB.transform.position = new Vector3(1, 0, 0);
        NodeTree tree = scene.Tree;
        new Source(tree, o => new GameObjectOutput(tree, o, a, () => objectA.Guid), o => new GameObjectOutput(tree, o, b, () => objectB.Guid),
            o => new Vector3Output(tree, o, up, () => new Vector3(0, 1, 0)), o => new Vector3Output(tree, o, origin, () => Vector3.zero));

        scene.Simulate(1);

        Assert.Equal((true, false), (scene.Output<BoolOutput>(same, 1).BoolValue, scene.Output<BoolOutput>(other, 1).BoolValue));
        Assert.Equal("(0.00, 90.00, 0.00)", objectA.transform.eulerAngles.ToString());
        // Orbiting B at (1,0,0) by 90° about y around the origin moves it to (0,0,-1) and turns it
        // to (0,90,0).
        Assert.Equal(("(0.00, 0.00, -1.00)", "(0.00, 90.00, 0.00)"), (objectB.transform.position.ToString(), objectB.transform.eulerAngles.ToString()));
        // The Debug node after the rotations prints turn's object output, which is A's guid.
        Assert.Contains(objectA.Guid.ToString(), scene.Logs);
    }

    [Fact]
    public void SignalNodesWriteAndReadSignalsAndEventNodesRunOnAChangeWhileSimulating()
    {
        using var scene = new LogicScene();
        var (door, count, name, target) = (new BoolSignal("Door", false), new IntSignal("Count", false), new StringSignal("Name", false), new ObjectSignal("Target", false));
        var g = new Graph();
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        g.Then(g.Node(BoolSignalNode.NODE_GUID, ">b", ">b", door.Id.ToString()), g.Value(BoolNode.NODE_GUID, 'b', true));
        var writeCount = g.Then(g.Node(IntSignalNode.NODE_GUID, ">i", ">i", count.Id.ToString()), g.Value(IntNode.NODE_GUID, 'i', 7));
        g.Then(g.Node(StringSignalNode.NODE_GUID, ">s", ">s", name.Id.ToString()), g.Value(StringNode.NODE_GUID, 's', "hi"));
        var source = Guid.NewGuid();
        // The object write takes its value from a loose guid that the Source below supplies with
        // the placed object's id.
        g.Then(g.Node(ObjectSignalNode.NODE_GUID, ">o", ">o", target.Id.ToString())).Inputs[1].ConnectionGuid = source;
        Graph.Connect(writeCount, 1, g.Then(g.Node(DebugNode.NODE_GUID, ">s", ">")), 1);
        foreach (var (cls, signal) in new[] { (BoolSignalEventNode.NODE_GUID, (SignalBase)door), (IntSignalEventNode.NODE_GUID, count),
            (StringSignalEventNode.NODE_GUID, name), (ObjectSignalEventNode.NODE_GUID, target) })
        {
            // Each event node has a flow output and a value output at index 2, which feeds its own
            // Debug node.
            g.Last = g.Node(cls, "", ">ss", signal.Id.ToString());
            Graph.Connect(g.Last, 2, g.Then(g.Node(DebugNode.NODE_GUID, ">s", ">")), 1);
        }
        scene.Open("Signals", g, door, count, name, target);
        ObjectIdentifierData thing = scene.PlaceObject("Thing");
        new Source(scene.Tree, o => new GameObjectOutput(scene.Tree, o, source, () => thing.Guid));

        scene.Simulate(2);
        var expected = new[] { "True", "7", "hi", thing.Guid.ToString() };
        Assert.Equal((true, 7, "hi", thing), (door.Value, count.Value, name.Value, target.Value));
        Assert.Equal(expected, scene.Logs.Where(expected.Contains).Distinct());
        // Three "7" lines over two frames. The Debug after the Count write runs once per frame,
        // which leaves one line for the Count event.
        Assert.Equal(3, scene.Logs.Count(l => l == "7"));

        // Changed while no graph is running. After reopening and starting, only 9 may be logged,
        // once.
        count.ChangeValue(8);
        scene.Open("Signals", null, door, count, name, target);
        scene.Runner.SetRunTree(true);
        count.ChangeValue(9);
        Assert.DoesNotContain("8", scene.Logs);
        Assert.Single(scene.Logs, "9");
    }

    [Fact]
    public void SignalsLoadWithTheLocationDataBeforeItsGraph()
    {
        using var scene = new LogicScene();
        string path = Directory.CreateDirectory(Path.Combine(scene.Scene.DataFolder, "Yard")).FullName;
        // The location is created on disk first. Its zipped data entry is then replaced with one
        // holding a Count signal whose default is 5.
        Location created = LocationCreator.CreateNewLocation(path, "Yard");
        var count = new IntSignal("Count", true);
        count.SetDefaultValue(5);
        created.LocationData.Signals.Add(count);
        using (var archive = System.IO.Compression.ZipFile.Open(created.LocationPath, System.IO.Compression.ZipArchiveMode.Update))
        {
            // The old entry is deleted before a new one with the same name is written, so the
            // archive holds one.
            archive.GetEntry(LocationData.LOCATION_DATA_FILE_NAME).Delete();
            using var writer = new StreamWriter(archive.CreateEntry(LocationData.LOCATION_DATA_FILE_NAME).Open());
            writer.Write(JsonConvert.SerializeObject(created.LocationData, LocationCreator.CreateJsonSerializerSettings()));
        }
        var g = new Graph();
        var read = g.Node(IntSignalNode.NODE_GUID, ">i", ">i", count.Id.ToString());
        File.WriteAllText(created.LogicPath, JsonConvert.SerializeObject(g.File));

        // Loads the whole project the way the loading screen does, then runs frames until the
        // process reports finished.
        var process = new WorldBuilder.Core.Processes.LoadProjectProcess(scene.Scene.Get<WorldBuilder.UI.UILoadingScreenController>(), new ProjectData { name = "Yard", path = path });
        process.Start();
        TestScene.RunUntil(process.IsFinished);

        // The lowercase query must find exactly the one "Count" signal, with its id, flag, default
        // and value all restored.
        var loaded = Assert.IsType<IntSignal>(Assert.Single(SignalsManager.Instance.Search("count")));
        Assert.Equal((count.Id, "Count", true, 5, 5), (loaded.Id, loaded.Name, loaded.AlwaysInvoke, loaded.DefaultValue, loaded.Value));
        // Reading 5 shows the signal was registered before the graph was built, unlike the
        // late-signal test above.
        Assert.Equal(5, scene.Output<IntOutput>(read, 1).IntValue);
    }

    [Fact]
    public void TaskNodeSendsFlowToTheCurrentTaskAndVideoNodeReadsTheObjectsPlayer()
    {
        using var scene = new LogicScene();
        var g = new Graph();
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        // Output 0 is a string and outputs 1 and 2 are flows. The "[]" placeholder is replaced
        // below by entries tying "Open" and "Close" to those two flows.
        var tasks = g.Then(g.Node(TaskNode.NODE_GUID, ">", "s>>", "[]"));
        g.File.StringList[tasks.ExtraDataStringId] = JsonConvert.SerializeObject(new[] { "Open", "Close" }.Select((task, i) =>
            new TaskNode.TaskEntry { TaskName = task, OutputGuid = tasks.Outputs[i + 1].Identity }));
        var (open, close) = (g.Node(DebugNode.NODE_GUID, ">s", ">"), g.Node(DebugNode.NODE_GUID, ">s", ">"));
        Graph.Connect(tasks, 1, open, 0);
        Graph.Connect(tasks, 2, close, 0);
        // Both Debug nodes print the task node's string output, which the expected log shows as
        // the current task's name.
        Graph.Connect(tasks, 0, close, 1);
        Graph.Connect(tasks, 0, open, 1);
        g.Last = open;
        // The video node's input 4 is an object input fed by a loose guid. Its bool output 1 is
        // printed by the Debug node after it.
        var video = g.Then(g.Node(VideoPlayerNode.NODE_GUID, ">>>fo", ">b", null, NodeBase.VarMode.getter));
        Graph.Connect(video, 1, g.Then(g.Node(DebugNode.NODE_GUID, ">s", ">")), 1);
        var screen = video.Inputs[4].ConnectionGuid = Guid.NewGuid();
        scene.Open("Tasks", g);
        var player = scene.PlaceObject("Screen").gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        player.url = "file:///clip.mp4";
        new Source(scene.Tree, o => new GameObjectOutput(scene.Tree, o, screen, () => player.GetComponent<ObjectIdentifierData>().Guid));

        // The first frame follows "Open", where the video Debug prints False. After SetNextTask
        // the second frame follows "Close", so no True line is logged even though the player is
        // now playing.
        scene.Simulate(1);
        ((TaskNode)scene.Tree.NodeList[tasks.Identity]).SetNextTask();
        player.Play();
        scene.Simulate(1);

        Assert.Equal(new[] { "Open", "False", "Close" }, scene.Logs.Where(l => l is "Open" or "Close" or "True" or "False"));
        // After Play, the video node's output reads true.
        Assert.True(scene.Output<BoolOutput>(video, 1).BoolValue);
    }
}
