/*
 * Drives the signals page and the signal connectors with UI Toolkit events inside a
 * LogicTests.LogicScene built from s_Ui plus each test's own objects. The first test builds the
 * page and creates one signal of each type through its create row. It checks the empty-name and
 * duplicate-name popups, edits rows, filters by type and text, and removes a row, comparing
 * against the location's signal list each time. The second test links three inspector connectors
 * to signals through the selection panel. It checks that the lamp follows the signals while the
 * tree runs, that it stops following once unlinked, and how the panel closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Localization;
using WorldBuilder.Nodes;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;
using WorldBuilder.UI;
using Xunit;

/// <summary>The signals page and the signal connectors beside inspector values, in the scene's logic parts.</summary>
public class SignalsTests
{
    /// <summary>
    /// Runs each command at once against the scene's ReferenceProvider, so a click's effect can be
    /// asserted on the very next line.
    /// </summary>
    class CommandRunner : CommandSystemBase
    {
        public override void ExecuteCommand(Command command) => command.Do(FindAnyObjectByType<ReferenceProvider>());
    }

    /// <summary>
    /// Each entry names a scene object and the components put on it. PopupSystem shares its object
    /// with a UIDocument, and tests extend this array with the pages they need.
    /// </summary>
    static readonly (string, Type[])[] s_Ui =
    {
        ("UIElementFactory", new[] { typeof(UIElementFactory) }), ("IconProvider", new[] { typeof(IconProvider) }),
        ("LocalizationSystem", new[] { typeof(LocalizationSystem) }), ("PopupSystem", new[] { typeof(UIDocument), typeof(PopupSystem) }),
        ("Commands", new[] { typeof(CommandRunner) }),
    };

    static VisualElement Panel => UIDocument.PanelRoot;
    static void Click(VisualElement element) => element.SendEvent(new ClickEvent());
    /// <summary>
    /// Single fails the test when no button, or more than one button, under the element carries the
    /// text.
    /// </summary>
    static Button ButtonNamed(VisualElement under, string text) => under.Query().ToList().OfType<Button>().Single(b => b.text == text);

    /// <summary>The messages of the open popups; each is closed with its first button (OK or Yes).</summary>
    static List<string> AnswerPopups()
    {
        // The layers are captured before any click, so each message can still be read after its
        // popup is answered.
        var layers = Panel.Query("PopupLayer").ToList();
        layers.ForEach(layer => Click(layer.Q<Button>("PopupButton0") ?? layer.Q<Button>("PopupOkButton")));
        return layers.Select(layer => layer.Q<Label>("PopupMessage").text).ToList();
    }

    [Fact]
    public void TheSignalsPageCreatesRenamesEditsFiltersAndDeletesTheLocationsSignals()
    {
        // The signals page controller is added only for this test, on top of the shared UI
        // objects.
        using var scene = new LogicTests.LogicScene(s_Ui.Append(("SignalsPage", new[] { typeof(UISignalsManagerController) })).ToArray());
        var page = new VisualElement { name = "Page" };
        Panel.Add(page);
        try
        {
            // The page edits this list directly, so later assertions read the signals from it
            // instead of from the UI.
            var signals = scene.Open("Signals", null).LocationData.Signals;
            var (lamp, chair) = (scene.PlaceObject("Lamp"), scene.PlaceObject("Chair"));
            lamp.ChangeName("Lamp");
            chair.ChangeName("Chair");
            scene.Scene.Get<UISignalsManagerController>().BuildPage(true, page);
            // The create row is the page's last child. Its children at indexes 1 and 3 hold the
            // type button and the default value container.
            VisualElement create = page.Children().Last();
            var (name, type, defaults) = (create.Q<TextField>(), create[1].Q<Button>(), create[3]);
            List<VisualElement> Rows() => page.Query(className: "table-row").ToList();
            string[] Names() => Rows().Select(row => row.Q<TextField>().value).ToArray();

            // Pressing Create with an empty name raises the first popup that AnswerPopups collects
            // below.
            Click(ButtonNamed(create, "Create"));
            name.value = "Open";
            Click(type);
            Assert.Equal(new[] { "True or False", "1 2 3", "3.141", "Text", "Object" }, Panel.Q("DropdownFieldList").Query().ToList().OfType<Button>().Select(b => b.text));
            // Clicking the type button a second time closes the list that the previous line
            // inspected.
            Click(type);
            Click(defaults.Q<Button>());
            Click(ButtonNamed(Panel.Q("DropdownFieldList"), "False"));
            Click(ButtonNamed(create, "Create"));
            // The second Create with the same name "Open" raises the duplicate-name popup.
            Click(ButtonNamed(create, "Create"));
            Assert.Equal(new[] { "Event Name can't be empty", "Event with the name \"Open\" already exists." }, AnswerPopups());
            // Each pass picks a type, sets its default and creates the signal. The AlwaysInvoke
            // toggle is turned on for every signal except Count.
            foreach (var (signalName, typeLabel, setDefault) in new (string, string, Action)[]
            {
                ("Count", "1 2 3", () => defaults.Q<FloatField>().value = 2.6f), ("Level", "3.141", () => defaults.Q<FloatField>().value = 1.5f),
                ("Title", "Text", () => defaults.Q<TextField>().value = "hi"), ("Target", "Object", () => { Click(defaults.Q<Button>()); Click(ButtonNamed(Panel.Q("DropdownFieldList"), "Chair")); }),
            })
            {
                name.value = signalName;
                Click(type);
                Click(ButtonNamed(Panel.Q("DropdownFieldList"), typeLabel));
                setDefault();
                create.Q<Toggle>().value = signalName != "Count";
                Click(ButtonNamed(create, "Create"));
            }
            // Count's default of 2.6 is stored as 3, so the integer field rounds. Every new
            // signal's Value equals its default, and Open was created before the loop touched the
            // toggle yet reads AlwaysInvoke True.
            Assert.Equal("Open False False True/Count 3 3 False/Level 1.5 1.5 True/Title hi hi True/Target Chair Chair True", string.Join("/", signals.Select(s => s switch
            {
                BoolSignal b => $"{b.Name} {b.DefaultValue} {b.Value} {b.AlwaysInvoke}",
                IntSignal i => $"{i.Name} {i.DefaultValue} {i.Value} {i.AlwaysInvoke}",
                FloatSignal f => $"{f.Name} {f.DefaultValue} {f.Value} {f.AlwaysInvoke}",
                StringSignal t => $"{t.Name} {t.DefaultValue} {t.Value} {t.AlwaysInvoke}",
                ObjectSignal o => $"{o.Name} {o.DefaultValue.Name} {o.Value.Name} {o.AlwaysInvoke}",
                _ => "",
            })));

            List<VisualElement> rows = Rows();
            rows[0].Q<TextField>().value = "Opened";
            // Renaming to an existing name is refused with a popup. The next assertion shows both
            // the field and the signal keep "Opened".
            rows[0].Q<TextField>().value = "Count";
            Assert.Equal(new[] { "Event with the name \"Count\" already exists." }, AnswerPopups());
            Assert.Equal(("Opened", "Opened"), (rows[0].Q<TextField>().value, signals[0].Name));
            rows[1].Q<Toggle>().value = true;
            rows[0].Q<DropdownField>().value = "True";
            // 4.4 typed into the integer signal's row becomes 4, as the assertion below expects.
            rows[1].Q<FloatField>().value = 4.4f;
            rows[2].Q<FloatField>().value = 2.5f;
            // The row's first text field is the name, so the last one is the string default.
            rows[3].Query().ToList().OfType<TextField>().Last().value = "yo";
            rows[4].Q<DropdownField>().value = "Lamp";
            Assert.Equal((true, true, 4, 2.5f, "yo", lamp), (signals[1].AlwaysInvoke, ((BoolSignal)signals[0]).DefaultValue, ((IntSignal)signals[1]).DefaultValue,
                ((FloatSignal)signals[2]).DefaultValue, ((StringSignal)signals[3]).DefaultValue, ((ObjectSignal)signals[4]).DefaultValue));

            VisualElement filter = page.Q("FilterContainer");
            // Type buttons toggle on and off. With 3.141 and Text on, only Level and Title remain,
            // and the text "ti" then leaves only Title.
            Click(ButtonNamed(filter, "3.141"));
            Click(ButtonNamed(filter, "Text"));
            Assert.Equal(new[] { "Level", "Title" }, Names());
            filter.Q<TextField>().value = "ti";
            Assert.Equal(new[] { "Title" }, Names());
            Click(ButtonNamed(filter, "Text"));
            // With only 3.141 on and "ti" still typed, no row matches, because Level does not
            // contain "ti".
            Assert.Empty(Names());
            filter.Q<TextField>().value = "";
            Click(ButtonNamed(filter, "3.141"));
            // With no type selected and no text, all five rows show again.
            Assert.Equal(5, Names().Length);

            // The remove button is found by its tooltip key. The removal waits for the popup,
            // which AnswerPopups confirms with its first button.
            Click(Rows()[2].Query().ToList().OfType<Button>().Single(b => b.tooltip == "#REMOVE_ASSET"));
            Assert.Equal(new[] { "Do you want to remove \"Level\"?" }, AnswerPopups());
            Assert.Equal(new[] { "Opened", "Count", "Title", "Target" }, Names());
            // The rows and the signal list keep the same order after the removal.
            Assert.Equal(Names(), signals.Select(s => s.Name));
        }
        finally
        {
            page.RemoveFromHierarchy();
        }
    }
    [Fact]
    public void InspectorValuesAreLinkedToSignalsThroughTheSelectionPanelAndFollowThemWhileSimulating()
    {
        // Adds the selection panel and the style colour provider that the connectors need.
        using var scene = new LogicTests.LogicScene(s_Ui.Concat(new[] { ("SignalSelectionPanel", new[] { typeof(UIDocument), typeof(UISignalSelectionPanel) }),
            ("StyleColorProvider", new[] { typeof(UIStyleColorProvider) }) }).ToArray());
        var (level, shown, visitor) = (new FloatSignal("Level", false), new BoolSignal("Shown", false), new ObjectSignal("Visitor", false));
        // Shown starts as true; the graph below is what sets it to false once the tree runs.
        shown.SetDefaultValue(true);
        shown.SetToDefaultValue();
        // On each update the graph writes a false BoolNode value into the Shown signal, which is
        // why the lamp ends up inactive below.
        var g = new LogicTests.Graph();
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        g.Then(g.Node(BoolSignalNode.NODE_GUID, ">b", ">b", shown.Id.ToString()), g.Value(BoolNode.NODE_GUID, 'b', false));
        // Count is an integer signal, and the float slider's list below shows only Level, so the
        // panel lists only signals of the connector's type.
        scene.Open("Park", g, level, shown, visitor, new IntSignal("Count", false));
        GameObject lamp = scene.PlaceObject("Lamp").gameObject;
        var (light, visibility, zone) = (lamp.AddComponent<LightData>(), lamp.AddComponent<VisibilityData>(), lamp.AddComponent<TriggerZoneData>());
        var window = new VisualElement();
        Panel.Add(window);
        try
        {
            VisualElement panel = Panel.Q("SignalSelectionPanel");
            // The panel's setup takes the window that holds the connectors.
            scene.Scene.Get<UISignalSelectionPanel>().Setup(null, window);
            var factory = scene.Scene.Get<UIElementFactory>();
            factory.CreateInspectorSlider(window, 0, 200, true, "%", light.IntensitySignalConnector);
            factory.CreateInspectorTabSelection(window, false, null, visibility.IsVisibleSignalConnector);
            factory.CreateInspectorSignalConnector(window, zone.ObjectSignalConnector, "Object Signal");
            // Incoming buttons come first and the outgoing one last, so indexes 0 to 2 are
            // intensity, visibility and the trigger zone's object signal.
            var buttons = window.Query(UISignalConnector.INCOMING_BUTTON_NAME).ToList().OfType<Button>().Concat(window.Query(UISignalConnector.OUTGOING_BUTTON_NAME).ToList().OfType<Button>()).ToList();
            // Opens the panel from the connector button and toggles the rows whose label is
            // listed. It then records every row, with "+" for a selected one, and confirms.
            string Link(Button button, params string[] choose)
            {
                Click(button);
                var rows = panel.Query(className: "table-row").ToList();
                rows.Where(row => choose.Contains(row.Q<Label>().text)).ToList().ForEach(Click);
                string listed = string.Join(",", rows.Select(row => row.Q<Label>().text + (row.ClassListContains("table-row--selected") ? "+" : "")));
                Click(ButtonNamed(panel, "Confirm"));
                return listed;
            }

            Assert.Equal(3, buttons.Count);
            Assert.Equal("Level+", Link(buttons[0], "Level"));
            // The colour is compared through ToString on both sides, the style value against a
            // Color built from the same channels.
            Assert.Equal(new Color(0x5c / 255f, 0xb8 / 255f, 0x5c / 255f).ToString(), panel.Q(className: "signal-connector-selection-possible-types-header").Q<Label>().style.backgroundColor.value.ToString());
            Assert.Equal("Shown+", Link(buttons[1], "Shown"));
            Assert.Equal("Visitor+", Link(buttons[2], "Visitor"));
            // Each connector stores the linked signal's id as a string, incoming for the two
            // inspector values and outgoing for the trigger zone.
            Assert.Equal(new[] { level.Id, shown.Id, visitor.Id }.Select(id => id.ToString()),
                light.IntensitySignalConnector.IncomingSignalGuids.Concat(visibility.IsVisibleSignalConnector.IncomingSignalGuids).Concat(zone.ObjectSignalConnector.OutgoingSignalGuids));
            Assert.All(buttons, button => Assert.True(button.ClassListContains("signal-connector-button--connected")));

            // One frame with the tree running lets the graph set Shown to false. Level's change to
            // 80 then reaches the light before the tree stops.
            scene.Runner.SetRunTree(true);
            FrameLoop.Step();
            level.ChangeValue(80f);
            scene.Runner.SetRunTree(false);
            Assert.Equal((80f, false), (lamp.GetComponent<Light>().intensity, lamp.activeSelf));

            // Clicking the already linked row deselects it, so confirming unlinks Level and the
            // connector loses its guid.
            Assert.Equal("Level", Link(buttons[0], "Level"));
            level.ChangeValue(5f);
            // Intensity stays at 80 after Level changes to 5, because the link is gone.
            Assert.Equal((80f, 0), (lamp.GetComponent<Light>().intensity, light.IntensitySignalConnector.IncomingSignalGuids.Count));
            Assert.False(buttons[0].ClassListContains("signal-connector-button--connected"));
            Click(buttons[2]);
            // Escape closes the open panel, and a second of frames lets its close transition
            // finish.
            UnityEngine.UIElements.Panel.KeyDown(KeyCode.Escape);
            FrameLoop.Run(1f);
            Assert.Equal(DisplayStyle.None, panel.Children().Single().style.display.value);
            // Opened again during the close transition, the panel stays shown.
            Click(buttons[2]);
            UnityEngine.UIElements.Panel.KeyDown(KeyCode.Escape);
            Click(buttons[2]);
            FrameLoop.Run(1f);
            Assert.Equal(DisplayStyle.Flex, panel.Children().Last().style.display.value);
        }
        finally
        {
            window.RemoveFromHierarchy();
        }
    }
}
