/*
 * Drives the Logic page's node editor through simulated pointer presses, moves, wheel turns and
 * keys on the panel. Nearly every input is followed by FrameLoop.Step so the panel handles it
 * before the next assertion reads layout or state. Drag, Port and Items are the shared gestures
 * and lookups. The first test loads a graph with LogicTests.Graph and LogicTests.LogicScene, edits
 * it, closes the page to save it and starts the simulation from the toolbar. The other two check
 * edge cases in the editor and a scripted player run that adds a video node.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.UI;
using Worldbuilder.Nodes.FileIO;
using Xunit;

/// <summary>The Logic page's node editor, worked with the host's pointer and keys.</summary>
public class LogicEditorTests
{
    /// <summary>
    /// Sends down, move and up, stepping a frame after each. A drag whose start and end are the
    /// same point acts as a click, as the selection and stray-press steps below use.
    /// </summary>
    static void Drag(Vector2 from, Vector2 to, MouseButton button = MouseButton.LeftMouse)
    {
        foreach (Action step in new Action[] { () => Panel.PointerDown(from, button), () => Panel.PointerMove(to), () => Panel.PointerUp(to, button) })
        {
            step();
            FrameLoop.Step();
        }
    }

    /// <summary>
    /// The centre of the connector symbol's world bounds is the screen point a drag must start or
    /// end on to hit that port.
    /// </summary>
    static Vector2 Port(NodeBase node, int index, bool output) =>
        (output ? node.Outputs[index].ConnectorSymbol : node.Inputs[index].ConnectorSymbol).worldBound.center;

    /// <summary>
    /// Collects the text of every Label found under the search dialog's VarList, in query order, so
    /// the assertions compare the list's entries as shown.
    /// </summary>
    static string[] Items() => UIDocument.PanelRoot.Q<ListView>("VarList").Query().ToList().OfType<Label>().Select(l => l.text).ToArray();

    [Fact]
    public void TheLogicPageShowsTheGraphAndItsEditsAreSavedAndRunWhenItCloses()
    {
        // Besides LogicScene's own parts, the scene holds the editor controller, the visualizer,
        // the simulation controller, the search dialog prefab and the cursor.
        using var scene = new LogicTests.LogicScene(("LogicController", new[] { typeof(UILogicEditorController), typeof(NodeTreeVisualizer) }),
            ("LogicSimulation", new[] { typeof(UILogicSimulationController) }), ("SearchDialogPrefab", new[] { typeof(UIDocument), typeof(SearchDialog) }),
            ("Cursor", new[] { typeof(CursorController) }));
        var g = new LogicTests.Graph();
        // Graph.Node lays nodes out four to a row, so these four sit at (100,100), (300,100),
        // (500,100) and (700,100). The first assertion below expects the node boxes at exactly
        // these file positions.
        var entries = new[] { g.Node(UpdateNode.NODE_GUID, "", ">f"), g.Float(2.5f), g.Value(IntNode.NODE_GUID, 'i', 3), g.Node(DebugNode.NODE_GUID, ">s", ">") };
        // Both elements are added to the shared panel root and removed in finally, so later tests
        // start without them.
        var (page, toolbar) = (new VisualElement { name = "Page" }, new VisualElement { name = "Toolbar" });
        UIDocument.PanelRoot.Add(page);
        UIDocument.PanelRoot.Add(toolbar);
        try
        {
            var location = scene.Open("Editor", g);
            var editor = scene.Scene.Get<NodeTreeVisualizer>();
            var (update, number, count, debug) = (scene.Tree.NodeList[entries[0].Identity], scene.Tree.NodeList[entries[1].Identity],
                scene.Tree.NodeList[entries[2].Identity], scene.Tree.NodeList[entries[3].Identity]);
            // Opening the page and stepping a frame lays out the node boxes before their positions
            // are read.
            scene.Scene.Get<UILogicEditorController>().BuildPage(true, page);
            FrameLoop.Step();
            Assert.Equal(entries.Select(e => g.File.NodePosition[e.Identity]), new[] { update, number, count, debug }.Select(n => n.NodeBox.layout.position));

            // The search box opens at the pointer, (900,200). Dragging its title bar by (30,10)
            // then leaves it at (930,210).
            Panel.PointerMove(new Vector2(900, 200));
            Panel.KeyDown(KeyCode.F8);
            FrameLoop.Step();
            Assert.Contains("Update", Items());
            // The "x*" filter leaves exactly three entries, in this order.
            UIDocument.PanelRoot.Q<TextField>("TextField").value = "x*";
            Assert.Equal(new[] { "x*y", "x*(x,y)", "x*(x,y,z)" }, Items());
            Vector2 title = UIDocument.PanelRoot.Q("Titlebar").worldBound.center;
            Drag(title, title + new Vector2(30, 10));
            Assert.Equal(new Vector2(930, 210), UIDocument.PanelRoot.Q("SearchBox").worldBound.position);
            Panel.KeyDown(KeyCode.Escape);
            FrameLoop.Step();
            Assert.Null(UIDocument.PanelRoot.Q("SearchBox"));

            // Dropping a wire from the float output onto empty space at (700,600) opens the
            // search. Clicking its first "x*y" entry creates one MultiplyNode at the drop point,
            // with input 1 already linked to that output, and closes the search.
            Drag(Port(number, 0, true), new Vector2(700, 600));
            UIDocument.PanelRoot.Q<TextField>("TextField").value = "x*y";
            Vector2 item = UIDocument.PanelRoot.Q<ListView>("VarList").Query().ToList().OfType<Label>().First().worldBound.center;
            Panel.PointerDown(item);
            Panel.PointerUp(item);
            FrameLoop.Step();
            FrameLoop.Step();
            NodeBase multiply = scene.Tree.NodeList.Values.OfType<MultiplyNode>().Single();
            Assert.Equal((new Vector2(700, 600), number.Outputs[0].OutputGuid), (multiply.NodeBox.worldBound.position, multiply.Inputs[1].OutputReference));
            Assert.Null(UIDocument.PanelRoot.Q("SearchBox"));
            // These drags add four more links, making five strokes in all, including two float
            // links into the multiply node and two flow links.
            Drag(Port(number, 0, true), Port(multiply, 2, false));
            Drag(Port(update, 0, true), Port(multiply, 0, false));
            Drag(Port(multiply, 0, true), Port(debug, 0, false));
            Drag(Port(multiply, 1, true), Port(debug, 1, false));
            // The actual stroke colours are sorted as strings, so the expected list must be in
            // that sorted order, not in the order the links were made.
            Assert.Equal(new[] { NodeFactory.VarType.Float, NodeFactory.VarType.Float, NodeFactory.VarType.String, NodeFactory.VarType.Flow, NodeFactory.VarType.Flow }
                .Select(t => NodeTree.VarTypeColor(t).ToString()), editor.Workspace.paintedStrokes.Select(s => s.color.ToString()).OrderBy(c => c));

            // A zero-length drag on the int node's corner selects it, and Delete removes it, so it
            // is missing from the saved file.
            Drag(count.NodeBox.worldBound.position + new Vector2(4, 4), count.NodeBox.worldBound.position + new Vector2(4, 4));
            Panel.KeyDown(KeyCode.Delete);
            // Moves the Debug node by (50,20), from (700,100) to the (750,120) that the saved file
            // is expected to hold.
            Vector2 grip = debug.NodeBox.worldBound.position + new Vector2(4, 4);
            Drag(grip, grip + new Vector2(50, 20));
            Vector2 space = editor.Nodespace.layout.position;
            // A right-button drag pans the node space by the pointer's offset, here (30,20).
            Drag(new Vector2(1500, 900), new Vector2(1530, 920), MouseButton.RightMouse);
            Assert.Equal(space + new Vector2(30, 20), editor.Nodespace.layout.position);
            // A left drag from near the panel's corner draws a selection box that must end up
            // selecting the Update node alone.
            Drag(new Vector2(1, 1), update.NodeBox.worldBound.position + new Vector2(200, 80));
            Assert.Equal(new[] { update }, scene.Tree.NodeList.Values.Where(n => n.IsSelected));
            Vector2 pointer = debug.NodeBox.worldBound.position;
            // One wheel step sets the zoom factor to 1/1.5 about the pointer, so the node under
            // the pointer keeps its screen position.
            Panel.Wheel(pointer, 1);
            Assert.Equal((1 / 1.5f, pointer), (editor.Zoomer.ZoomFactor, debug.NodeBox.worldBound.position));

            // Closing the page saves the graph. The saved order is update, number, debug,
            // multiply, with the deleted int node gone.
            scene.Scene.Get<UILogicEditorController>().BuildPage(false, page);
            NodeFile saved = NodeFile.LoadFromJsonString(File.ReadAllText(location.LogicPath));
            Assert.Equal(new[] { update, number, debug, multiply }.Select(n => n.NodeInstanceGuid), saved.NodeFileEntries.Select(e => e.Identity));
            Assert.Equal((new Vector2(750, 120), new Vector2(750, 200)), (saved.NodePosition[debug.NodeInstanceGuid], saved.NodePosition[multiply.NodeInstanceGuid]));
            // With the int node deleted, both multiply inputs take 2.5, so the Debug node logs 2.5
            // × 2.5 = 6.25 once the button starts the runner.
            scene.Scene.Get<UILogicSimulationController>().Setup(toolbar);
            Button simulate = toolbar.Q<Button>("LogicSimulationButton");
            Assert.Equal("Start Simulation", simulate.text);
            Panel.PointerDown(simulate.worldBound.center);
            Panel.PointerUp(simulate.worldBound.center);
            FrameLoop.Step();
            Assert.Equal(("Stop Simulation", true, true), (simulate.text, scene.Runner.IsRunning, scene.Logs.Contains("6.25")));
        }
        finally
        {
            page.RemoveFromHierarchy();
            toolbar.RemoveFromHierarchy();
        }
    }

    /// <summary>
    /// The Update output points at a fresh guid that no input has, giving a stale link. The string
    /// value is wired into a setter node, so only one String stroke is expected.
    /// </summary>
    [Fact]
    public void TheEditorShowsSetterNodesSkipsStaleLinksIgnoresStrayPressesAndKeepsTypedVectors()
    {
        using var scene = new LogicTests.LogicScene(("LogicController", new[] { typeof(UILogicEditorController), typeof(NodeTreeVisualizer) }),
            ("SearchDialogPrefab", new[] { typeof(UIDocument), typeof(SearchDialog) }), ("Cursor", new[] { typeof(CursorController) }));
        var g = new LogicTests.Graph();
        g.Node(UpdateNode.NODE_GUID, "", ">f").Outputs[0].ConnectionGuid = Guid.NewGuid();
        var text = g.Value(StringNode.NODE_GUID, 's', "hi");
        LogicTests.Graph.Connect(text, 0, g.Node(StringNode.NODE_GUID, "s", "", null, NodeBase.VarMode.setter), 0);
        // The stray element is placed absolutely at (1800,20), 20×20, away from every node and
        // port.
        var (page, stray) = (new VisualElement { name = "Page" }, new VisualElement());
        (stray.style.position, stray.style.left, stray.style.top, stray.style.width, stray.style.height) = (Position.Absolute, 1800, 20, 20, 20);
        UIDocument.PanelRoot.Add(page);
        UIDocument.PanelRoot.Add(stray);
        try
        {
            scene.Open("Stale", g);
            var editor = scene.Scene.Get<NodeTreeVisualizer>();
            scene.Scene.Get<UILogicEditorController>().BuildPage(true, page);
            FrameLoop.Step();
            Assert.Equal(3, scene.Tree.NodeList.Count);
            Assert.Equal(new[] { NodeTree.VarTypeColor(NodeFactory.VarType.String).ToString() }, editor.Workspace.paintedStrokes.Select(s => s.color.ToString()));

            // The connection manipulator is attached to an element that is not a port, so a click
            // on it must not start drawing a spline.
            stray.AddManipulator(new Worldbuilder.Nodes.Manipulators.ManipulateConnection(editor, editor.Zoomer));
            Drag(stray.worldBound.center, stray.worldBound.center);
            Assert.False(editor.SplineIsActivelyDrawn);

            // All three vector outputs are handled through StringOutput to add a connector.
            // Setting the values must keep x at 1.234 unrounded.
            var (v2, v3, v4) = (new Vector2Output(scene.Tree, Guid.NewGuid(), Guid.NewGuid(), null, true), new Vector3Output(scene.Tree, Guid.NewGuid(), Guid.NewGuid(), null, true),
                new Vector4Output(scene.Tree, Guid.NewGuid(), Guid.NewGuid(), null, true));
            foreach (StringOutput output in new StringOutput[] { v2, v3, v4 })
                output.AddOutputConnector(editor, "x");
            (v2.Vector2Value, v3.Vector3Value, v4.Vector4Value) = (new Vector2(1.234f, 2), new Vector3(1.234f, 2, 3), new Vector4(1.234f, 2, 3, 4));
            Assert.Equal(new[] { 1.234f, 1.234f, 1.234f }, new[] { v2.Vector2Value.x, v3.Vector3Value.x, v4.Vector4Value.x });
        }
        finally
        {
            page.RemoveFromHierarchy();
            stray.RemoveFromHierarchy();
        }
    }

    [Fact]
    public void AVideoPlayerNodeAddedFromThePlayerTakesTheVideoItShows()
    {
        // The four bytes only have to exist as a file for the import. The script then creates the
        // Hall location, imports the clip as a Video asset, opens the logic search at (300,200),
        // picks the entry under (310,575) and leaves the page so the graph is saved.
        string data = PlayerRun.Data("World");
        string clip = Path.Combine(data, "clip.mp4");
        File.WriteAllBytes(clip, new byte[] { 0, 0, 0, 32 });

        PlayerRun.Run(data, "click OpenProjectButton\nwait 6\nclick LocationManagerMenuButton\ntype NewLocationNameTextField Hall\nclick CreateLocationButton\nwait 1\n"
            + $"click AssetManagerMenuButton\nclick ImportAssetButton\nclick Video\ntype Asset path {clip}\nclick PopupButton0\nwait 3\n"
            + "click LogicMenuButton\nmove 300 200\nkey F8\ntype TextField Video\npress 310 575\nrelease 310 575\nclick LocationViewMenuButton\nquit\n");

        // Single requires the import to have made exactly one folder under World/Assets. The test
        // expects that folder's name among the saved graph's strings.
        string video = Path.GetFileName(Directory.GetDirectories(Path.Combine(data, "World", "Assets")).Single());
        Assert.Contains(video, NodeFile.LoadFromJsonString(File.ReadAllText(Path.Combine(data, "World", "Hall.wbl"))).StringList.Values);
    }
}
