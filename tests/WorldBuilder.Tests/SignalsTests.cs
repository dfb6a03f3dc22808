using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Localization;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;
using WorldBuilder.UI;
using Xunit;

/// <summary>The signals page and the signal connectors beside inspector values, in the scene's logic parts.</summary>
public class SignalsTests
{
    class CommandRunner : CommandSystemBase
    {
        public override void ExecuteCommand(Command command) => command.Do(FindAnyObjectByType<ReferenceProvider>());
    }

    static readonly (string, Type[])[] s_Ui =
    {
        ("UIElementFactory", new[] { typeof(UIElementFactory) }), ("IconProvider", new[] { typeof(IconProvider) }),
        ("LocalizationSystem", new[] { typeof(LocalizationSystem) }), ("PopupSystem", new[] { typeof(UIDocument), typeof(PopupSystem) }),
        ("Commands", new[] { typeof(CommandRunner) }),
    };

    static VisualElement Panel => UIDocument.PanelRoot;
    static void Click(VisualElement element) => element.SendEvent(new ClickEvent());
    static Button ButtonNamed(VisualElement under, string text) => under.Query<Button>().ToList().Single(b => b.text == text);

    /// <summary>The messages of the open popups; each is closed with its first button (OK or Yes).</summary>
    static List<string> AnswerPopups()
    {
        var layers = Panel.Query("PopupLayer").ToList();
        layers.ForEach(layer => Click(layer.Q<Button>("PopupButton0") ?? layer.Q<Button>("PopupOkButton")));
        return layers.Select(layer => layer.Q<Label>("PopupMessage").text).ToList();
    }

    [Fact]
    public void TheSignalsPageCreatesRenamesEditsFiltersAndDeletesTheLocationsSignals()
    {
        using var scene = new LogicTests.LogicScene(s_Ui.Append(("SignalsPage", new[] { typeof(UISignalsManagerController) })).ToArray());
        var page = new VisualElement { name = "Page" };
        Panel.Add(page);
        try
        {
            var signals = scene.Open("Signals", null).LocationData.Signals;
            var (lamp, chair) = (scene.PlaceObject("Lamp"), scene.PlaceObject("Chair"));
            lamp.ChangeName("Lamp");
            chair.ChangeName("Chair");
            scene.Scene.Get<UISignalsManagerController>().BuildPage(true, page);
            VisualElement create = page.Children().Last();
            var (name, type, defaults) = (create.Q<TextField>(), create[1].Q<Button>(), create[3]);
            List<VisualElement> Rows() => page.Query(className: "table-row").ToList();
            string[] Names() => Rows().Select(row => row.Q<TextField>().value).ToArray();

            Click(ButtonNamed(create, "Create"));
            name.value = "Open";
            Click(type);
            Assert.Equal(new[] { "True or False", "1 2 3", "3.141", "Text", "Object" }, Panel.Q("DropdownFieldList").Query<Button>().ToList().Select(b => b.text));
            Click(type);
            Click(defaults.Q<Button>());
            Click(ButtonNamed(Panel.Q("DropdownFieldList"), "False"));
            Click(ButtonNamed(create, "Create"));
            Click(ButtonNamed(create, "Create"));
            Assert.Equal(new[] { "Event Name can't be empty", "Event with the name \"Open\" already exists." }, AnswerPopups());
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
            rows[0].Q<TextField>().value = "Count";
            Assert.Equal(new[] { "Event with the name \"Count\" already exists." }, AnswerPopups());
            Assert.Equal(("Opened", "Opened"), (rows[0].Q<TextField>().value, signals[0].Name));
            rows[1].Q<Toggle>().value = true;
            rows[0].Q<DropdownField>().value = "True";
            rows[1].Q<FloatField>().value = 4.4f;
            rows[2].Q<FloatField>().value = 2.5f;
            rows[3].Query<TextField>().ToList().Last().value = "yo";
            rows[4].Q<DropdownField>().value = "Lamp";
            Assert.Equal((true, true, 4, 2.5f, "yo", lamp), (signals[1].AlwaysInvoke, ((BoolSignal)signals[0]).DefaultValue, ((IntSignal)signals[1]).DefaultValue,
                ((FloatSignal)signals[2]).DefaultValue, ((StringSignal)signals[3]).DefaultValue, ((ObjectSignal)signals[4]).DefaultValue));

            VisualElement filter = page.Q("FilterContainer");
            Click(ButtonNamed(filter, "3.141"));
            Click(ButtonNamed(filter, "Text"));
            Assert.Equal(new[] { "Level", "Title" }, Names());
            filter.Q<TextField>().value = "ti";
            Assert.Equal(new[] { "Title" }, Names());
            Click(ButtonNamed(filter, "Text"));
            Assert.Empty(Names());
            filter.Q<TextField>().value = "";
            Click(ButtonNamed(filter, "3.141"));
            Assert.Equal(5, Names().Length);

            Click(Rows()[2].Query<Button>().ToList().Single(b => b.tooltip == "#REMOVE_ASSET"));
            Assert.Equal(new[] { "Do you want to remove \"Level\"?" }, AnswerPopups());
            Assert.Equal(new[] { "Opened", "Count", "Title", "Target" }, Names());
            Assert.Equal(Names(), signals.Select(s => s.Name));
        }
        finally
        {
            page.RemoveFromHierarchy();
        }
    }
}
