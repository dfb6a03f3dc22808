/*
 * Checks UIElementFactory's builders one kind at a time on a fresh UiScene that each test
 * disposes. The tests drive the built elements with synthetic UI Toolkit events and value sets,
 * then assert on element order, names, USS classes, styles and the callbacks that ran. The static
 * import of UiScene supplies Click, ButtonNamed and Descendants.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;
using WorldBuilder.UI;
using Xunit;
using static UiScene;

public class UIElementFactoryTests
{
    [Fact]
    public void ButtonsLabelsAndTextFieldsAreMadeUnderTheirParentWithTheirLook()
    {
        using var scene = new UiScene();
        var factory = scene.Factory;
        Texture2D icon = scene.Provider.IconProvider.GetIconByName("Edit");
        int clicks = 0;

        // The style flags Small and PRIMARY turn into the classes button-small and button-primary,
        // in that order.
        Button button = factory.CreateButton(scene.Root, "Go", ButtonStyles.Small | ButtonStyles.PRIMARY, "GoButton", "Start it", icon, null, "now");
        button.clicked += () => clicks++;
        // The click is sent to the sub caption label, yet it counts as a button click. The
        // assertion below shows clicks reaching 1.
        Click(button.Q<Label>("SubCaption"));
        // The localization key resolves to the text "Export".
        Label label = factory.CreateLabelLocalized(scene.Root, "WORLD_MENU_EXPORT", LabelStyles.Header1);
        TextField field = factory.CreateTextField(scene.Root, "Name", TextFieldStyles.Fancy | TextFieldStyles.NoBorder);
        TextField standard = factory.CreateTextField(scene.Root, "Plain");

        // Each element is appended under the parent in creation order.
        Assert.Equal(new VisualElement[] { button, label, field, standard }, scene.Root.Children());
        Assert.Equal(("Go", "GoButton", "Start it", 1), (button.text, button.name, button.tooltip, clicks));
        Assert.Equal(new[] { "button-small", "button-primary" }, button.GetClasses());
        Assert.Same(icon, button.Q("Icon").style.backgroundImage.value.texture);
        // A second lookup of the same icon name returns the same texture instance.
        Assert.Same(icon, scene.Provider.IconProvider.GetIconByName("Edit"));
        Assert.Equal(("Export", "label-header1"), (label.text, label.GetClasses().Single()));
        Assert.Equal(new[] { "text-field-fancy", "text-field-no-border" }, field.GetClasses());
        Assert.Equal("Name", field.labelElement.text);
        Assert.Contains("text-field-standard", standard.GetClasses());

        TextField mail = factory.CreateTextField(scene.Root, "Mail", TextFieldStyles.ValidateEmail);
        TextField password = factory.CreateTextField(scene.Root, "Password", TextFieldStyles.ValidatePassword);
        mail.value = "ann@example";
        bool invalidWithoutDomain = mail.ClassListContains("text-field-invalid");
        mail.value = "ann@example.org";
        Assert.Equal((true, false), (invalidWithoutDomain, mail.ClassListContains("text-field-invalid")));
        // An untouched password field is already marked invalid.
        Assert.True(password.isPasswordField && password.ClassListContains("text-field-invalid"));
    }

    [Fact]
    public void ValueFieldsRunTheCallbackOnATypedValueButNotOnSetValueWithoutNotify()
    {
        using var scene = new UiScene();
        var factory = scene.Factory;
        var changes = new List<string>();

        // The inspector float field's callback receives the old and the new value, here 2 and 3.
        FloatField width = factory.CreateInspectorFloatField(scene.Root, "Width", 2f, (o, n) => changes.Add($"w {o}>{n}"), "m");
        Vector3Field position = factory.CreateInspectorVector3Field(scene.Root, "Position", new Vector3(1, 2, 3), (o, n) => changes.Add($"p {o}>{n}"));
        IntegerField port = factory.CreateIntegerFieldLocalized(scene.Root, "WORLD_MENU_MULTIUSER_PORT");
        port.RegisterValueChangedCallback(evt => changes.Add($"port {evt.newValue}"));
        Toggle toggle = factory.CreateToggle(scene.Root, "Loop", false);
        toggle.RegisterValueChangedCallback(evt => changes.Add($"loop {evt.newValue}"));
        Slider slider = factory.CreateSlider(scene.Root, "Intensity", 0f, 200f, true, SliderStyles.Default, "%");
        slider.RegisterValueChangedCallback(evt => changes.Add($"slider {evt.newValue}"));

        width.value = 3f;
        // A value set without notification adds nothing to the list.
        width.SetValueWithoutNotify(9f);
        // The first float field inside the Vector3 field is x. The callback receives whole
        // vectors, formatted with two decimals.
        position.Q<FloatField>().value = 5f;
        port.value = 8080;
        // Clicking the toggle's label flips it from false to true.
        Click(toggle.Q<Label>());
        slider.Q<TextField>().value = "150";
        // 500 typed past the maximum of 200 is clamped and reported as 200.
        slider.Q<TextField>().value = "500";

        Assert.Equal(new[] { "w 2>3", "p (1.00, 2.00, 3.00)>(5.00, 2.00, 3.00)", "port 8080", "loop True", "slider 150", "slider 200" }, changes);
        // The first two labels in the tree are the float field's label and its unit "m".
        Assert.Equal(new[] { "Width", "m" }, Descendants(scene.Root).OfType<Label>().Select(l => l.text).Take(2));
        Assert.Equal("Port", port.label);
        Assert.Equal("%", slider.Q<Label>(null, "slider-default-unit-label").text);
        Assert.Contains("slider-default-input-field", slider.Q<TextField>().GetClasses());
    }

    [Fact]
    public void DropdownsAndMenusRunTheChosenItemAndShowSeparators()
    {
        using var scene = new UiScene();
        var factory = scene.Factory;
        var ran = new List<string>();

        // Index 1 makes "B" the first value; the popup list opened by the click lives under the
        // panel root.
        DropdownField dropdown = factory.CreateDropdownField(scene.Root, "Mode", new List<string> { "A", "B" }, 1);
        dropdown.RegisterValueChangedCallback(evt => ran.Add("dropdown " + evt.newValue));
        Click(dropdown);
        Click(ButtonNamed(UIDocument.PanelRoot, "A"));

        // Choosing "False" runs the entry's own action before the field's callback, as the
        // recorded order "false", "selected" shows.
        IUIDropdownField entries = factory.CreateDropdownField(scene.Root, () => ran.Add("selected"));
        entries.AddEntry("True", true, null, () => ran.Add("true"));
        entries.AddEntry("False", false, null, () => ran.Add("false"));
        Button shown = entries.Root.Q<Button>();
        Assert.Equal("True", shown.text);
        Click(shown);
        Click(ButtonNamed(UIDocument.PanelRoot, "False"));

        IUIDropdownMenu menu = factory.CreateDropdownMenuLocalized(scene.Root, "LOCATION_VIEW_TOP_TOOLBAR_DROPDOWN_MENU");
        menu.AddMenuItem("Toggle", _ => ran.Add("toggle"));
        menu.AddSeparator();
        var profileItems = new List<DropdownItem>();
        // The list is handed to the menu before "Quit" is added, and "Quit" still shows when the
        // menu opens, so the menu reads the list when it opens.
        menu.AddMenuItemsList(profileItems);
        profileItems.Add(new DropdownItem("Quit", item => ran.Add(item.Label)));
        // The menu's button carries the localized text "Edit".
        Click(ButtonNamed(scene.Root, "Edit"));
        VisualElement opened = UIDocument.PanelRoot.Q("DropdownMenu");
        // The opened menu holds the Toggle item, the separator and the Quit item, in the order
        // they were added.
        Assert.Equal(new[] { "Button", "VisualElement", "Button" }, opened.Children().Select(e => e.GetType().Name));
        Click(ButtonNamed(opened, "Quit"));
        Assert.Null(UIDocument.PanelRoot.Q("DropdownMenu"));

        IUIContextMenu contextMenu = factory.CreateContextMenu(scene.Root);
        contextMenu.AddMenuItem("Delete", _ => ran.Add("delete"));
        // A mouse down with button 1 opens the context menu, placed at the mouse position (left =
        // 40).
        scene.Root.SendEvent(new MouseDownEvent { button = 1, mousePosition = new Vector2(40, 50) });
        Assert.Equal(40f, scene.Root.Q("ContextMenu").style.left.value.value);
        Click(ButtonNamed(scene.Root.Q("ContextMenu"), "Delete"));

        Assert.Equal(new[] { "dropdown A", "false", "selected", "Quit", "delete" }, ran);
        Assert.Equal(("A", "False"), (dropdown.value, shown.text));
        // Choosing an item closes the context menu, just as choosing Quit closed the dropdown
        // menu.
        Assert.Null(scene.Root.Q("ContextMenu"));
    }

    [Fact]
    public void SelectionsSelectByClickAndIndexAndClear()
    {
        using var scene = new UiScene();
        var factory = scene.Factory;
        var ran = new List<string>();

        IUISelection list = factory.CreateSelection(scene.Root);
        foreach (string project in new[] { "P0", "P1", "P2" })
            list.Add(project, () => ran.Add("select " + project), () => ran.Add("deselect " + project), false);
        // Select(1) runs P1's select callback. The first click on P2 deselects P1 and selects P2,
        // and the second click on P2 adds nothing.
        list.Select(1);
        Click(ButtonNamed(list.Root, "P2"));
        Click(ButtonNamed(list.Root, "P2"));
        // Selecting without notification runs neither P0's select nor P2's deselect callback, yet
        // P0 gets the selected class.
        list.SelectNoNotify(0);
        Assert.Equal(new[] { "selection-list-entry", "selection-entry--selected" }, ButtonNamed(list.Root, "P0").GetClasses());
        list.Clear();
        Assert.Empty(list.Root.Children());

        // The true argument allows several tabs at once: Bool on, Int on, then Bool off leaves
        // only Int selected.
        var tabs = (IUIMultiSelection)factory.CreateTabSelection(scene.Root, true);
        ((IUISelection)tabs).Add("Bool", () => ran.Add("bool on"), () => ran.Add("bool off"));
        ((IUISelection)tabs).Add("Int", () => { });
        Click(ButtonNamed(scene.Root, "Bool"));
        Click(ButtonNamed(scene.Root, "Int"));
        Click(ButtonNamed(scene.Root, "Bool"));
        Assert.Equal((false, true), (tabs.IsSelectedByIndex(0), tabs.IsSelectedByIndex(1)));

        // First starts selected. Clicking Second moves the selection to it, and clicking Second
        // again keeps it selected.
        IUISelectionGroup group = factory.CreateSelectionGroup(true);
        IUISelectionEntry first = factory.CreateSelectionEntry(scene.Root, null, true, ButtonStyles.Tiled, "First", "SELECTED", group);
        IUISelectionEntry second = factory.CreateSelectionEntry(scene.Root, null, false, ButtonStyles.Tiled, "Second", "SELECTED", group);
        Click(ButtonNamed(scene.Root, "Second"));
        Click(ButtonNamed(scene.Root, "Second"));

        Assert.Equal(new[] { "select P1", "deselect P1", "select P2", "bool on", "bool off" }, ran);
        Assert.Equal((false, true), (first.IsSelected, second.IsSelected));
    }

    [Fact]
    public void TablesTagsSearchAndPathsKeepWhatTheUserEnters()
    {
        using var scene = new UiScene();
        var factory = scene.Factory;

        // The second column's width of 0 leaves only the first label with a fixed width of 120.
        IUITable table = factory.CreateTable(scene.Root, new[] { "Name", "Type" }, new[] { 120, 0 }, selectability: IUITable.Selectability.Multiselect);
        VisualElement first = table.Add(new VisualElement[] { new Label("a"), new Label("bool") }, "A");
        VisualElement second = table.Add(new VisualElement[] { new Label("b"), new Label("int") }, "B");
        table.SelectLine(first);
        // With Multiselect, a click adds to the line selected in code, and the data comes back in
        // row order.
        Click(second.Q<Label>());
        Assert.Equal(new[] { "A", "B" }, table.GetAllSelectedDataAs<string>());
        Assert.Equal(120f, table.Root.Q<Label>().style.width.value.value);

        var tags = new HashSet<string> { "red" };
        IUITagSection tagSection = factory.CreateInspectorTagSection(scene.Root, tags);
        var tagText = ((UITagSection)tagSection).TextField;
        // The text is trimmed and added as a tag right away, then the field is cleared. The remove
        // button then drops the first tag, "red".
        tagText.value = " blue ";
        Click(((UITagSection)tagSection).Root.Q<Button>("RemoveTag"));
        Assert.Equal(new[] { "blue" }, tags);
        Assert.Equal("", tagText.value);

        var searched = new List<string>();
        IUISearchField search = factory.CreateSearchField(scene.Root, "#SEARCH_ASSET_BROWSER");
        search.OnSearch += searched.Add;
        // OnSearch fires with the field's new text as soon as the value changes.
        search.TextField.value = "Door";
        Assert.Equal(new[] { "Door" }, searched);

        var settings = scene.Provider.BuilderSettings;
        factory.CreateSetApplicationPathGUI(scene.Root, "Hopper path", "Change Path", settings, "hopperPath");
        // Typing into the path field writes the value straight to the settings under the given
        // key.
        Descendants(scene.Root).OfType<TextField>().Last().value = "/opt/viewer";
        Assert.Equal("/opt/viewer", settings.ReadString("hopperPath"));
        // The Change Path button reads the new path as one line from standard input, which is
        // replaced here.
        System.Console.SetIn(new StringReader("/opt/other\n"));
        Click(ButtonNamed(scene.Root, "Change Path"));
        Assert.Equal("/opt/other", settings.ReadString("hopperPath"));

        IUIPathsElement paths = factory.CreateSetPathsGUI(scene.Root, "Asset path", "Image", new[] { "png" });
        // Paths separated by "; " are split and trimmed into separate entries.
        paths.TextField.value = "/a.png; /b.png";
        Assert.Equal(new[] { "/a.png", "/b.png" }, paths.Paths);
    }

    [Fact]
    public void WindowsMenuPagesScrollViewsAndContainersHaveTheirParts()
    {
        using var scene = new UiScene();
        var factory = scene.Factory;
        int layerClicks = 0;

        // The header and footer flags add the header and footer parts around the content. The
        // false argument leaves out the transition class.
        VisualElement window = factory.CreateWindow(scene.Root, WindowStyles.BlockingLayer | WindowStyles.Header | WindowStyles.Footer, "Win", false, () => layerClicks++);
        Assert.Equal(new[] { "header", "content", "footer" }, window.Children().Select(c => c.name));
        Assert.DoesNotContain("window-transition-base", window.GetClasses());
        Assert.Equal(new[] { "window-header", "window-header-padding" }, window.Q("header").GetClasses());
        VisualElement layer = scene.Root.Q("DarkenedBlockingLayer");
        // A mouse down inside the content does not count. One on the darkening layer runs the
        // callback once and removes the layer.
        window.Q("content").SendEvent(new MouseDownEvent());
        layer.SendEvent(new MouseDownEvent());
        Assert.Equal((1, null), (layerClicks, layer.parent));

        var pages = new List<string>();
        IUIMenuPage menu = factory.CreateMenuPage(scene.Root, "World");
        menu.RegisterMenuItemLocalized("Export", "WORLD_MENU_EXPORT", "#WORLD_MENU_EXPORT", (open, root) => pages.Add($"export {open} {root.name}"));
        menu.RegisterMenuItemLocalized("Publishing", "WORLD_MENU_PUBLISHING", "#WORLD_MENU_PUBLISHING", (open, root) => pages.Add($"publishing {open}"));
        // Opening Export calls its handler with true and the page root named ExportPage. Clicking
        // Publishing then closes Export with false, hides its page and opens Publishing.
        menu.OpenMenuItem("Export");
        Click(ButtonNamed(scene.Root, "Publishing"));
        Assert.Equal(new[] { "export True ExportPage", "export False ExportPage", "publishing True" }, pages);
        Assert.Equal(DisplayStyle.None, scene.Root.Q("ExportPage").style.display.value);
        // The tooltip key resolves to "Export locations".
        Assert.Equal("Export locations", ButtonNamed(scene.Root, "Export").tooltip);

        ScrollView scrollView = factory.CreateScrollView(scene.Root, ScrollViewMode.Vertical, ScrollViewStyles.DontDrawBorder);
        // HorizontalDirection sets the row direction through a style, so Translucent is the only
        // class added.
        VisualElement row = factory.CreateContainer(scrollView, ContainerStyles.HorizontalDirection | ContainerStyles.Translucent, "Row", "tip");
        Assert.Equal((FlexDirection.Row, "container-translucent"), (row.style.flexDirection.value, row.GetClasses().Single()));
    }

    [Fact]
    public void ThePickedColourReachesTheColourFieldsCallback()
    {
        using var scene = new UiScene();
        var picked = new List<Color>();

        IUIColorField field = scene.Factory.CreateInspectorColorField(scene.Root, Color.white, picked.Add, "Color");
        Click(((UIColorField)field).Button);
        VisualElement picker = Descendants(UIDocument.PanelRoot).Single(e => e.name == "ColorPicker");
        Assert.Equal(DisplayStyle.Flex, picker.style.display.value);
        // "#00FF0080" gives green with alpha 128/255. Setting the first slider to 255 then turns
        // red full on, and each change reaches the callback once.
        picker.Q<TextField>("ColorPickerHex").value = "#00FF0080";
        picker.Q<Slider>().value = 255f;

        Assert.Equal(new[] { new Color(0, 1, 0, 128 / 255f), new Color(1, 1, 0, 128 / 255f) }, picked);
        // The field's own colour follows the last picked value.
        Assert.Equal(picked.Last(), field.GetColor());
        Click(ButtonNamed(picker, "Close"));
        Assert.Equal(DisplayStyle.None, picker.style.display.value);
    }

    [Fact]
    public void TheHierarchyTreeReportsTheSelectedObjects()
    {
        using var scene = new UiScene();
        var objects = new[] { "Door", "Lamp" }.Select(name =>
        {
            var data = new GameObject(name).AddComponent<ObjectIdentifierData>();
            data.ChangeName(name);
            // Each object is registered with the scene's object list, which is where the tree
            // reads its rows from.
            scene.Objects.Objects.Add(data);
            return data;
        }).ToList();
        var reported = new List<string>();

        IUIHierarchyTreeView tree = scene.Factory.CreateHierarchyTreeView(scene.Root, SelectionType.Multiple, null, true);
        tree.OnSelectionChanged += selection => reported.AddRange(selection.Select(o => o.Name));
        tree.Refresh();
        // Only this click is reported. The Select call below changes the selection without raising
        // OnSelectionChanged and skips the null entry.
        Click(Descendants(scene.Root).OfType<Label>().Single(l => l.text == "Lamp"));
        tree.Select(new List<ObjectIdentifierData> { null, objects[0] });

        Assert.Equal(new[] { "Lamp" }, reported);
        Assert.True(scene.Root.Q<TreeView>().reorderable);
        // Select replaces the clicked selection: the Door row is now selected and the Lamp row is
        // not.
        Assert.Equal(new[] { true, false }, scene.Root.Q<TreeView>().Children().Select(r => r.ClassListContains(TreeView.itemSelectedVariantUssClassName)));
        // The two GameObjects made for this test are destroyed at its end.
        objects.ForEach(o => Object.Destroy(o.gameObject));
    }
}
