/*
 * Tests the popup, localization, sidebar menu, theme loader and video tooltip code of the UI
 * library. Each test builds a fresh UiScene in a using declaration, so disposal tears down its
 * objects even when an assertion fails. Interaction goes through the UiScene helpers: Click sends
 * a ClickEvent, ButtonNamed finds a button by its text, and Layer finds the popup layer so a test
 * can check whether a popup is still open. Where a component needs a reference that the scene
 * would normally wire, Set writes its private field by reflection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.UI;
using Xunit;
using static UiScene;

public class UISystemsTests
{
    /// <summary>
    /// Root was added to the document's root element, so Root.parent is that element and its
    /// children include any popup layer; LastOrDefault picks the newest one named PopupLayer, or
    /// null when no popup is shown, which is how the tests assert that a popup closed.
    /// </summary>
    static VisualElement Layer(UiScene scene) => scene.Root.parent.Children().LastOrDefault(e => e.name == "PopupLayer");

    [Fact]
    public void PopupsShowTitleTextAndButtonsWhoseActionRunsAndClosesThem()
    {
        using var scene = new UiScene();
        var popups = scene.Popups;
        var ran = new List<string>();

        // ShowOkPopup returns the popup element, so its title and message labels are read from it
        // directly, and clicking its OK button must remove the layer again.
        VisualElement ok = popups.ShowOkPopup("Add project", "It is in the list already.");
        Assert.Equal(("Add project", "It is in the list already."), (ok.Q<Label>("PopupTitle").text, ok.Q<Label>("PopupMessage").text));
        Click(ok.Q<Button>("PopupOkButton"));
        Assert.Null(Layer(scene));

        // The first yes/no popup has a No action and the second omits it, so the two No clicks add
        // "no" to ran only once, while both popups still close.
        popups.ShowYesNoPopup("Quit project", "Sure?", () => ran.Add("yes"), () => ran.Add("no"));
        Click(ButtonNamed(Layer(scene), "No"));
        popups.ShowYesNoPopup("Quit project", "Sure?", () => ran.Add("yes"));
        Click(ButtonNamed(Layer(scene), "No"));
        Assert.Null(Layer(scene));

        popups.ShowPopup("Delete project", "Really?", new[]
        {
            new PopupButton { label = "Yes", type = PopupButtonType.Danger, onClick = () => ran.Add("delete") },
            new PopupButton { label = "Cancel", type = PopupButtonType.Cancel }
        });
        // A Danger button is expected to carry the popup-button-danger class; the Cancel button
        // has no onClick and is never clicked.
        Button yes = ButtonNamed(Layer(scene), "Yes");
        Assert.Contains("popup-button-danger", yes.GetClasses());
        Click(yes);

        // confirm.onClick is assigned only after ShowEmptyPopup has built the button, and the
        // final assertion expects "export Tour", so the click must read onClick when it happens
        // rather than when the button was made.
        var confirm = new PopupButton { label = "Export", type = PopupButtonType.Confirm };
        VisualElement content = scene.Provider.PopupSystem.ShowEmptyPopup("Export", new[] { confirm, new PopupButton { label = "Cancel" } });
        // The text field is created inside the content element that ShowEmptyPopup returned, which
        // is how a caller fills an empty popup.
        TextField exportName = scene.Factory.CreateTextField(content, "Export Name");
        confirm.onClick = () => ran.Add("export " + exportName.value);
        // The value is set after the closure captured exportName, so the Export click records
        // "export Tour".
        exportName.value = "Tour";
        Click(ButtonNamed(Layer(scene), "Export"));

        // The given view is expected to be instantiated inside the popup, so its named text field
        // is found under the returned element; Save has no action and only closes.
        VisualElement edit = popups.ShowTemplatePopup("Edit Project", View("<ui:TextField name=\"ProjectNameTextField\" />"), new[] { new PopupButton { label = "Save" } });
        Assert.NotNull(edit.Q<TextField>("ProjectNameTextField"));
        Click(ButtonNamed(Layer(scene), "Save"));

        // The error popup takes only a message and is expected to get the title "Error"; it is
        // left open, and the scene's disposal removes it.
        scene.Provider.PopupSystem.ShowErrorPopup("Event Name can't be empty");
        Assert.Equal(("Error", "Event Name can't be empty"), (Layer(scene).Q<Label>("PopupTitle").text, Layer(scene).Q<Label>("PopupMessage").text));

        // The order follows the clicks; "yes" never appears because no Yes button of a yes/no
        // popup was clicked.
        Assert.Equal(new[] { "no", "delete", "export Tour" }, ran);
    }

    [Fact]
    public void LocalizationGivesTheTextWithNamedArgumentsAndUnknownKeysBack()
    {
        using var scene = new UiScene();
        var localization = scene.Provider.LocalizationSystem;
        var arguments = new Dictionary<string, string> { { "ACTIVE_THEME_NAME", "Dark" }, { "NEW_THEME_NAME", "Light" } };

        // Named arguments fill the placeholders of the localized text, a key without arguments
        // returns its plain text, and an unknown key comes back unchanged.
        Assert.Equal("Change the theme from \"Dark\" to \"Light\"?", localization.Localize("THEMES_SETTINGS_PAGE_CONFIRM_TEXT", arguments));
        Assert.Equal("Themes", localization.Localize("THEMES_SETTINGS_PAGE_TITLE"));
        Assert.Equal("NO_SUCH_KEY", localization.Localize("NO_SUCH_KEY"));
        // With empty strings and nulls for the remaining arguments, the button takes its text from
        // the IMPORT key and is expected to have no SubCaption label.
        Button import = scene.Factory.CreateButtonLocalized(scene.Root, "IMPORT", ButtonStyles.None, "", "", null, null, null);
        Assert.Equal(("Import", null), (import.text, import.Q<Label>("SubCaption")));
    }

    [Fact]
    public void TheMenuOpensOneRegisteredPageAtATimeInItsContentArea()
    {
        using var scene = new UiScene();
        var hud = new GameObject("HUD", false);
        var document = hud.AddComponent<UIDocument>();
        // The view supplies the sidebar container under the name the controller looks up, plus the
        // general and the location content areas.
        document.visualTreeAsset = View("<ui:VisualElement name=\"SidbarMenuContainer\" /><ui:VisualElement name=\"MenuContentArea\" /><ui:VisualElement name=\"LocationViewContentArea\" />");
        var menu = hud.AddComponent<MenuController>();
        Set(menu, "m_Document", document);
        hud.SetActive(true);
        var calls = new List<string>();

        // An empty item has no view, and its callback is expected to receive a root placed under
        // MenuContentArea.
        menu.RegisterEmptyMenuItem("Settings", null, "Settings", null, "#SIDEBAR_SETTINGS", (open, root) => calls.Add($"settings {open} {root.parent.name}"));
        menu.AddSpace(40f);
        // This item names LocationViewContentArea as its container and instantiates the label view
        // into its page; the callback records the open flag, the parent's name and the first
        // label's name.
        menu.RegisterMenuItem("LocationView", null, "Location", "#SIDEBAR_LOCATION_VIEW", "LocationViewContentArea", View("<ui:Label name=\"LocationViewLocationNameLabel\" />"),
            (open, root) => calls.Add($"location {open} {root.parent.name} {root.Q<Label>()?.name}"));
        ((MenuController)scene.Provider.MainMenu).OpenMenuItem("LocationView");
        Click(ButtonNamed(document.rootVisualElement, "Settings"));

        // Clicking Settings first closes the open location page (False) and then opens settings,
        // so only one page is open at a time.
        Assert.Equal(new[] { "location True LocationViewContentArea LocationViewLocationNameLabel", "location False LocationViewContentArea LocationViewLocationNameLabel", "settings True MenuContentArea" }, calls);
        // The closed location page is expected to be hidden with display None, not removed from
        // the tree.
        Assert.Equal(DisplayStyle.None, document.rootVisualElement.Q("LocationViewPage").style.display.value);
        // Sidebar entries appear in registration order, with AddSpace adding an element named
        // Space between them.
        Assert.Equal(new[] { "SettingsMenuButton", "Space", "LocationViewMenuButton" }, document.rootVisualElement.Q("SidbarMenuContainer").Children().Select(e => e.name));
        // The HUD is not part of the UiScene, so the test destroys it itself.
        Object.Destroy(hud);
    }

    [Fact]
    public void TheThemeLoaderListsTheShippedThemesAndKeepsTheChoiceInTheSettings()
    {
        using var scene = new UiScene();
        var themes = new GameObject("Themes").AddComponent<UICustomThemeLoader>();
        Set(themes, "m_ReferenceProvider", scene.Provider);

        // Only the two shipped themes are listed; before any change the current theme is Dark with
        // id 0 and UseSelectedTheme is false.
        Assert.Equal(new[] { "Dark", "Light" }, themes.AvailableThemeNames);
        Assert.Equal(("Dark", 0, false), (themes.GetCurrentThemeName(), themes.GetCurrentThemeId(), themes.UseSelectedTheme));
        themes.SetUseSelectedTheme(true);
        // After the change, Light with id 1 is current and the choice is expected in the builder
        // settings file, which lies under persistentDataPath and so in the temp data root that
        // UiScene set.
        themes.ChangeTheme("Light", true);

        Assert.Equal(("Light", 1, true), (themes.GetCurrentThemeName(), themes.GetCurrentThemeId(), themes.UseSelectedTheme));
        Assert.False(themes.DoesThemeExist("Blue"));
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, ReferenceProvider.BUILDER_SETTINGS_FILE_NAME));
        Assert.Contains("\"customThemeName\": \"Light\"", saved);
        Object.Destroy(themes.gameObject);
    }

    [Fact]
    public void AVideoTooltipsRenderTextureIsDestroyedWithIt()
    {
        using var scene = new UiScene();
        // The factory is a plain object rather than a component, so its template is set by
        // reflection and Setup attaches it to the provider's document.
        var tooltips = new WorldBuilder.Core.Tooltips.VideoTooltipFactory();
        Set(tooltips, "m_TooltipTemplate", View("<ui:VisualElement><ui:VisualElement name=\"Video\" /></ui:VisualElement>"));
        UIDocument document = scene.Provider.GetComponent<UIDocument>();
        tooltips.Setup(document);
        tooltips.ShowTooltip(new WorldBuilder.Core.Tooltips.TooltipSystem.Tooltip { Value = "clip.mp4" });
        // The shown tooltip is taken as the newest child of the document root.
        VisualElement tooltip = document.rootVisualElement.Children().Last();
        RenderTexture texture = tooltip.Q("Video").style.backgroundImage.value.renderTexture;

        // After OnTooltipDestroyed, one frame step lets Unity's deferred Destroy complete, and
        // Unity's overloaded == then reports the destroyed texture as null.
        tooltips.OnTooltipDestroyed(tooltip);
        FrameLoop.Step();
        Assert.True(texture == null);
    }
}
