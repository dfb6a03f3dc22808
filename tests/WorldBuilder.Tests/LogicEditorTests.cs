using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Nodes;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;
using WorldBuilder.UI;
using Worldbuilder.Nodes.FileIO;
using Xunit;

/// <summary>The Logic page's node editor, worked with the host's pointer and keys.</summary>
public class LogicEditorTests
{
    static void Drag(Vector2 from, Vector2 to, MouseButton button = MouseButton.LeftMouse)
    {
        Panel.PointerDown(from, button);
        FrameLoop.Step();
        Panel.PointerMove(to);
        FrameLoop.Step();
        Panel.PointerUp(to, button);
        FrameLoop.Step();
    }

    static NodeFileEntry Entry(NodeFile file, string classGuid, float x, float y, int inputs, params NodeFactory.VarType[] outputs)
    {
        var entry = new NodeFileEntry { Identity = Guid.NewGuid(), ClassGuid = Guid.Parse(classGuid) };
        entry.Inputs.AddRange(Enumerable.Range(0, inputs).Select(i => new InputFileEntry { Identity = Guid.NewGuid() }));
        entry.Outputs.AddRange(outputs.Select(type => new OutputFileEntry { Identity = Guid.NewGuid(), Type = type }));
        file.NodeFileEntries.Add(entry);
        file.NodePosition[entry.Identity] = new Vector2(x, y);
        return entry;
    }

    [Fact]
    public void TheLogicPageShowsTheGraphAndItsEditsAreSavedAndRunWhenItCloses()
    {
        using var scene = new TestScene(
            ("ReferenceProvider", new[] { typeof(ReferenceProvider) }),
            ("SignalsManager", new[] { typeof(SignalsManager) }),
            ("LogicRunner", new[] { typeof(LogicRunner) }),
            ("LogicController", new[] { typeof(UILogicEditorController), typeof(NodeTreeVisualizer) }),
            ("LogicSimulation", new[] { typeof(UILogicSimulationController) }),
            ("SearchDialogPrefab", new[] { typeof(UIDocument), typeof(SearchDialog) }),
            ("Cursor", new[] { typeof(CursorController) }));
        var file = new NodeFile { FloatList = new(), IntList = new() };
        var update = Entry(file, UpdateNode.NODE_GUID, 100, 100, 0, NodeFactory.VarType.Flow, NodeFactory.VarType.Float);
        var number = Entry(file, FloatNode.NODE_GUID, 100, 300, 0, NodeFactory.VarType.Float);
        var count = Entry(file, IntNode.NODE_GUID, 100, 400, 0, NodeFactory.VarType.Int);
        var debug = Entry(file, DebugNode.NODE_GUID, 400, 100, 2, NodeFactory.VarType.Flow);
        (file.FloatList[number.Outputs[0].Identity], file.IntList[count.Outputs[0].Identity]) = (2.5f, 3);
        var location = new Location(scene.DataFolder, "Editor");
        File.WriteAllText(location.LogicPath, JsonConvert.SerializeObject(file));
        LocationManager.ChangeCurrentLocation(location);
        var (page, toolbar) = (new VisualElement { name = "Page" }, new VisualElement { name = "Toolbar" });
        UIDocument.PanelRoot.Add(page);
        UIDocument.PanelRoot.Add(toolbar);
        var logs = new List<string>();
        Application.LogCallback onLog = (message, stack, type) => logs.Add(message);
        Application.logMessageReceived += onLog;
        try
        {
            var editor = scene.Get<NodeTreeVisualizer>();
            NodeTree tree = scene.Get<LogicRunner>().LocationNodeTree;
            NodeBase Node(NodeFileEntry entry) => tree.NodeList[entry.Identity];
            Vector2 Port(NodeFileEntry entry, int index, bool output) =>
                (output ? Node(entry).Outputs[index].ConnectorSymbol : Node(entry).Inputs[index].ConnectorSymbol).worldBound.center;
            scene.Get<UILogicEditorController>().BuildPage(true, page);
            FrameLoop.Step();
            Assert.Equal(new[] { "(100.00, 100.00)", "(100.00, 300.00)", "(100.00, 400.00)", "(400.00, 100.00)" },
                new[] { update, number, count, debug }.Select(e => Node(e).NodeBox.layout.position.ToString()));

            Panel.PointerMove(new Vector2(900, 200));
            Panel.KeyDown(KeyCode.F8);
            FrameLoop.Step();
            var filter = UIDocument.PanelRoot.Q<TextField>("TextField");
            Assert.Contains("Update", UIDocument.PanelRoot.Q<ListView>("VarList").Query<Label>().ToList().Select(l => l.text));
            filter.value = "x*";
            Assert.Equal(new[] { "x*y", "x*(x,y)", "x*(x,y,z)" }, UIDocument.PanelRoot.Q<ListView>("VarList").Query<Label>().ToList().Select(l => l.text));
            var title = UIDocument.PanelRoot.Q("Titlebar");
            Drag(title.worldBound.center, title.worldBound.center + new Vector2(30, 10));
            Assert.Equal("(930.00, 210.00)", UIDocument.PanelRoot.Q("SearchBox").worldBound.position.ToString());
            Panel.KeyDown(KeyCode.Escape);
            FrameLoop.Step();
            Assert.Null(UIDocument.PanelRoot.Q("SearchBox"));

            Drag(Port(number, 0, true), new Vector2(700, 600));
            UIDocument.PanelRoot.Q<TextField>("TextField").value = "x*y";
            Label item = UIDocument.PanelRoot.Q<ListView>("VarList").Query<Label>().First();
            Panel.PointerDown(item.worldBound.center);
            Panel.PointerUp(item.worldBound.center);
            FrameLoop.Step();
            FrameLoop.Step();
            NodeBase multiply = tree.NodeList.Values.OfType<MultiplyNode>().Single();
            Assert.Equal("(700.00, 600.00)", multiply.NodeBox.worldBound.position.ToString());
            Assert.Null(UIDocument.PanelRoot.Q("SearchBox"));
            Assert.Equal(number.Outputs[0].Identity, multiply.Inputs[1].OutputReference);
            Vector2 MultiplyPort(int index, bool output) => (output ? multiply.Outputs[index].ConnectorSymbol : multiply.Inputs[index].ConnectorSymbol).worldBound.center;
            Drag(Port(number, 0, true), MultiplyPort(2, false));
            Drag(Port(update, 0, true), MultiplyPort(0, false));
            Drag(MultiplyPort(0, true), Port(debug, 0, false));
            Drag(MultiplyPort(1, true), Port(debug, 1, false));
            Assert.Equal(new[] { NodeFactory.VarType.Float, NodeFactory.VarType.Float, NodeFactory.VarType.String, NodeFactory.VarType.Flow, NodeFactory.VarType.Flow }
                .Select(t => NodeTree.VarTypeColor(t).ToString()), editor.Workspace.paintedStrokes.Select(s => s.color.ToString()).OrderBy(c => c));

            Drag(Node(count).NodeBox.worldBound.position + new Vector2(4, 4), Node(count).NodeBox.worldBound.position + new Vector2(4, 4));
            Panel.KeyDown(KeyCode.Delete);
            Vector2 grip = Node(debug).NodeBox.worldBound.position + new Vector2(4, 4);
            Drag(grip, grip + new Vector2(50, 20));
            Assert.Equal("(450.00, 120.00)", Node(debug).NodeBox.layout.position.ToString());
            Vector2 space = editor.Nodespace.layout.position;
            Drag(new Vector2(1500, 900), new Vector2(1530, 920), MouseButton.RightMouse);
            Assert.Equal(space + new Vector2(30, 20), editor.Nodespace.layout.position);
            Drag(new Vector2(1, 1), Node(update).NodeBox.worldBound.position + new Vector2(200, 80));
            Assert.Equal(new[] { update }.Select(Node), tree.NodeList.Values.Where(n => n.IsSelected));
            Panel.Wheel(new Vector2(900, 500), 1);
            Assert.Equal(1 / 1.5f, editor.Zoomer.ZoomFactor, 4);

            scene.Get<UILogicEditorController>().BuildPage(false, page);
            NodeFile saved = NodeFile.LoadFromJsonString(File.ReadAllText(location.LogicPath));
            Assert.Equal(4, saved.NodeFileEntries.Count);
            Assert.DoesNotContain(saved.NodeFileEntries, e => e.Identity == count.Identity);
            Assert.Equal((new Vector2(450, 120), new Vector2(750, 200)), (saved.NodePosition[debug.Identity], saved.NodePosition[multiply.NodeInstanceGuid]));
            scene.Get<UILogicSimulationController>().Setup(toolbar);
            Button simulate = toolbar.Q<Button>("LogicSimulationButton");
            Assert.Equal("Start Simulation", simulate.text);
            Panel.PointerDown(simulate.worldBound.center);
            Panel.PointerUp(simulate.worldBound.center);
            FrameLoop.Step();
            Assert.Equal(("Stop Simulation", true), (simulate.text, scene.Get<LogicRunner>().IsRunning));
            Assert.Contains("6.25", logs);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            scene.Get<LogicRunner>().SetRunTree(false);
            page.RemoveFromHierarchy();
            toolbar.RemoveFromHierarchy();
            LocationManager.ChangeCurrentLocation(null);
        }
    }
}
