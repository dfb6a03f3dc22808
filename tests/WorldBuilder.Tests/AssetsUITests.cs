/*
 * Drives the asset manager UI in a scene assembled from real components: the Assets page listing,
 * the local import flow through the HUD and popup windows, project switching, and the placing
 * toolbar. LoadScene names each object and its components, and All, Click and Listed read and
 * operate the resulting visual trees by button text and row labels. The tests that switch projects
 * expect SetCurrentProject to bring back the stored assets of the opened project and to drop those
 * of the previous one. Because that reloading spans frames, they wait with TestScene.RunUntil
 * before checking the database or the listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SkiaSharp;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Localization;
using WorldBuilder.Editor;
using WorldBuilder.Plugins;
using WorldBuilder.Settings;
using WorldBuilder.UI;
using Xunit;

/// <summary>The Assets page, the local import through its windows, and placing through the toolbar, as the scene joins them.</summary>
public class AssetsUITests
{
    /// <summary>
    /// Each tuple becomes one GameObject carrying those components, which tests fetch back with
    /// scene.Get&lt;T&gt;; the HUD, popups and progress screen each have their own UIDocument.
    /// </summary>
    static TestScene LoadScene() => new TestScene(
        ("HUD", new[] { typeof(UIDocument), typeof(ReferenceProvider) }),
        ("PluginProvider", new[] { typeof(PluginProvider) }),
        ("UIElementFactory", new[] { typeof(UIElementFactory) }),
        ("LocalizationSystem", new[] { typeof(LocalizationSystem) }),
        ("IconProvider", new[] { typeof(IconProvider) }),
        ("PopupSystem", new[] { typeof(UIDocument), typeof(PopupSystem) }),
        ("ProgressScreen", new[] { typeof(UIDocument), typeof(UIProgressScreenController) }),
        ("AssetManager", new[] { typeof(UIAssetDataProvider), typeof(UIAssetManagerController) }),
        ("Main Camera", new[] { typeof(Camera) }),
        ("Editor", new[] { typeof(MouseHandler), typeof(WorldEditor), typeof(ObjectManager) }),
        ("AssetsManager", new[] { typeof(SpecialAssetsProvider), typeof(PlacingManager), typeof(AssetsManager), typeof(UIPlacingToolbarController) }));

    /// <summary>
    /// The root comes first, then its descendants, so a query can also match the root itself.
    /// </summary>
    static IEnumerable<VisualElement> All(VisualElement root) => new[] { root }.Concat(UiScene.Descendants(root));

    /// <summary>
    /// Clicks the last button in All's order whose text matches exactly; Last throws if there is
    /// none.
    /// </summary>
    static void Click(VisualElement root, string text) => UiScene.Click(All(root).OfType<Button>().Last(b => b.text == text));

    /// <summary>The name and source of each listed asset.</summary>
    static List<(string Name, string Source)> Listed(VisualElement page) => All(page.Q("AssetList"))
        .Where(e => e.ClassListContains("table-row"))
        .Select(row => All(row).OfType<Label>().ToList()).Select(l => (l[0].text, l[2].text)).ToList();

    [Fact]
    public void AssetsPageListsBuiltInAndProjectAssetsByTypeAndSearchText()
    {
        using TestScene scene = LoadScene();
        var page = new VisualElement();
        // An asset with file paths of its own, added straight to the database, is listed with the
        // source Project.
        AssetDatabase.Instance.AddAsset(new Asset(null, new AssetMetaData { Id = Guid.NewGuid(), Name = "Own grid", AssetType = AssetTypes.Images },
            "x.png", new List<string> { "x.png" }, new List<Thumbnail>(), null, null));

        // BuildPage fills the page once; the filter clicks and search text below update the same
        // AssetList.
        scene.Get<UIAssetManagerController>().BuildPage(true, page);
        Assert.Superset(new HashSet<(string, string)> { ("White", "Built-in"), ("Welcome", "Built-in"), ("Own grid", "Project") }, Listed(page).ToHashSet());

        // Clicking the Image type filter hides the text file Welcome.
        Click(page, "Image");
        Assert.DoesNotContain(Listed(page), row => row.Name == "Welcome");
        page.Q<TextField>().value = "GRID";
        // Search ignores case and matches inside names, so GRID finds Grid and Own grid; Distinct
        // allows for built-ins appearing more than once in the shared database.
        Assert.Equal(new[] { "Grid", "Own grid" }, Listed(page).Select(row => row.Name).Distinct().OrderBy(n => n));
        // A second click on Image turns that filter off, so the text file Welcome can match welc.
        Click(page, "Image");
        page.Q<TextField>().value = "welc";
        Assert.Equal("Welcome", Listed(page).Select(row => row.Name).Distinct().Single());
    }

    static string ObjFile(string folder)
    {
        string path = Path.Combine(folder, "tri.obj");
        File.WriteAllText(path, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        return path;
    }

    static string PngFile(string folder)
    {
        using var bitmap = new SKBitmap(40, 20);
        string path = Path.Combine(folder, "photo.png");
        File.WriteAllBytes(path, SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray());
        return path;
    }

    [Fact]
    public void ImportThroughTheTypeWindowAndPanelListsTheAssetAndAWrongFileAddsNothing()
    {
        using TestScene scene = LoadScene();
        // The project lives in the scene's data folder, so stored copies end up under
        // World/Assets.
        string project = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "World")).FullName;
        ProjectManager.SetCurrentProject(new Project(project, new SettingsSystem(), new BuilderProjectSettings()));
        File.WriteAllBytes(Path.Combine(scene.DataFolder, "clip.mp4"), new byte[] { 0, 0, 0, 32 });
        var page = new VisualElement();
        scene.Get<UIAssetManagerController>().BuildPage(true, page);
        VisualElement hud = scene.Get<ReferenceProvider>().HUD_UIRoot, popups = scene.Get<PopupSystem>().GetComponent<UIDocument>().rootVisualElement;

        // Walks the UI import: the import button opens the type window in the HUD, and choosing a
        // type closes it. A popup then opens, whose Name and Asset path fields are filled before
        // its first button confirms. The wait ends when the progress screen is hidden again.
        void Import(string type, string name, string file)
        {
            UiScene.Click(page.Q<Button>("ImportAssetButton"));
            Click(hud, type);
            Assert.Null(hud.Q("LocalAssetImportTypeSelectionWindow"));
            TextField Field(string label) => All(popups).OfType<TextField>().Last(f => f.label == label);
            Field("Name").value = name;
            Field("Asset path").value = file;
            UiScene.Click(popups.Q<Button>("PopupButton0"));
            TestScene.RunUntil(() => scene.Get<UIProgressScreenController>().GetComponent<UIDocument>().rootVisualElement.style.display == DisplayStyle.None);
        }

        Import("Image", "Photo", PngFile(scene.DataFolder));
        Import("Video", "Clip", Path.Combine(scene.DataFolder, "clip.mp4"));
        Import("3D model", "Tri", ObjFile(scene.DataFolder));

        // Superset, since the built-in rows are listed as well.
        Assert.Superset(new HashSet<(string, string)> { ("Photo", "Project"), ("Clip", "Project"), ("Tri", "Project") }, Listed(page).ToHashSet());
        string[] folders = Directory.GetDirectories(Path.Combine(project, "Assets"));
        // Each import has its own folder holding the file under its source name beside an
        // AssetMetaData.json.
        Assert.Equal(new[] { "clip.mp4", "photo.png", "tri.obj" }, folders.SelectMany(Directory.GetFiles).Select(Path.GetFileName).Where(f => f != "AssetMetaData.json").OrderBy(f => f));
        VisualElement photoRow = All(page).First(e => e.ClassListContains("table-row") && All(e).OfType<Label>().First().text == "Photo");
        // The row's thumbnail texture keeps the source width of 40.
        Assert.Equal(40, photoRow.Q(className: "asset-thumbnail").style.backgroundImage.value.texture.width);

        int listed = Listed(page).Count;
        // An OBJ file chosen as an image and an empty path both fail: the listing and the three
        // asset folders stay as they were.
        Import("Image", "Notes", ObjFile(scene.DataFolder));
        Import("Image", "Nothing", "");
        Assert.Equal(listed, Listed(page).Count);
        Assert.Equal(3, Directory.GetDirectories(Path.Combine(project, "Assets")).Length);

        // After a restart the database holds no project asset; opening the project (twice) brings each back once.
        var assets = (List<Asset>)typeof(AssetDatabase).GetField("m_Assets", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AssetDatabase.Instance);
        // Ids of this project's assets ordered by name, Clip, Photo, Tri, so ids[1] is the photo
        // and ids[2] the model; assets with null FilePaths are skipped by the null-conditional.
        Guid[] ids = assets.Where(a => a.FilePaths?[0].StartsWith(project) == true).OrderBy(a => a.MetaData.Name).Select(a => a.MetaData.Id).ToArray();
        // Removing every asset that has file paths imitates a fresh start; assets whose FilePaths
        // is null stay.
        assets.RemoveAll(a => a.FilePaths != null);
        // Opening the same project twice must not load its assets twice; the exact listing at the
        // end checks that.
        for (int i = 0; i < 2; i++)
            ProjectManager.SetCurrentProject(new Project(project, new SettingsSystem(), new BuilderProjectSettings()));
        TestScene.RunUntil(() => ids.All(id => AssetDatabase.Instance.Search(id) != null));
        Asset photo = AssetDatabase.Instance.Search(ids[1]);
        Assert.Equal(("Photo", AssetTypes.Images, 40), (photo.MetaData.Name, photo.MetaData.AssetType, ((Texture2D)photo.GetObject()).width));
        Assert.NotNull(AssetDatabase.Instance.Search(ids[2]).GetObject());
        scene.Get<UIAssetManagerController>().Refresh();
        // Equal rather than Superset: each project asset appears exactly once after the double
        // open.
        Assert.Equal(new[] { ("Clip", "Project"), ("Photo", "Project"), ("Tri", "Project") }, Listed(page).Where(row => row.Source == "Project").OrderBy(row => row.Name));
    }

    /// <summary>
    /// Creates the named folder under the data folder if it is missing, and makes it the current
    /// project with default settings.
    /// </summary>
    static void Open(TestScene scene, string name) =>
        ProjectManager.SetCurrentProject(new Project(Directory.CreateDirectory(Path.Combine(scene.DataFolder, name)).FullName, new SettingsSystem(), new BuilderProjectSettings()));

    /// <summary>Imports the file as an image asset named after the project, with the chosen thumbnails.</summary>
    static Guid Import(TestScene scene, string file, params string[] thumbnails)
    {
        var import = (ImportAssetProcess)scene.Get<ReferenceProvider>().AssetImporter.CreateImportProcess(
            new ImportData(AssetTypes.Images, ProjectManager.CurrentProject.Name, "", "", thumbnails, "", "", "", "", new[] { file }));
        import.Start();
        TestScene.RunUntil(import.IsFinished);
        return import.ImportedAsset.MetaData.Id;
    }

    /// <summary>Exits the open project and opens the named one, as the projects hub does, until the asset is back or gone.</summary>
    static void Reopen(TestScene scene, string name, Guid id, bool back)
    {
        // The project is closed first, and the wait then runs until the id's presence in the
        // database equals back.
        ProjectManager.SetCurrentProject(null);
        Open(scene, name);
        TestScene.RunUntil(() => (AssetDatabase.Instance.Search(id) != null) == back);
    }

    [Fact]
    public void AProjectsAssetsAreNotListedInTheNextProjectAndComeBackOnceWithIt()
    {
        using TestScene scene = LoadScene();
        Open(scene, "Alpha");
        Guid id = Import(scene, PngFile(scene.DataFolder));
        var page = new VisualElement();

        // Waiting until the asset has gone means Beta's page is built only after Alpha's assets
        // have left the database.
        Reopen(scene, "Beta", id, false);
        scene.Get<UIAssetManagerController>().BuildPage(true, page);
        Assert.DoesNotContain(("Alpha", "Project"), Listed(page));
        Reopen(scene, "Alpha", id, true);
        scene.Get<UIAssetManagerController>().Refresh();
        // Single: returning to Alpha brings the asset back once, not once per visit.
        Assert.Single(Listed(page), row => row == ("Alpha", "Project"));
    }

    [Fact]
    public void AChosenThumbnailComesBackWhenTheProjectIsOpenedAgain()
    {
        using TestScene scene = LoadScene();
        Open(scene, "Gallery");
        string thumbnail = Path.Combine(Directory.CreateDirectory(Path.Combine(scene.DataFolder, "look")).FullName, "photo.png");
        // PngFile always writes photo.png in the data folder, so the first file is moved into look
        // before the second call writes the file to import.
        File.Move(PngFile(scene.DataFolder), thumbnail);
        Guid id = Import(scene, PngFile(scene.DataFolder), thumbnail);
        // The chosen file is deleted before reopening, so the thumbnails that come back cannot be
        // read from it.
        File.Delete(thumbnail);

        Reopen(scene, "Gallery", id, true);

        // Two thumbnails, one more than the single thumbnail of an image imported without a chosen
        // one.
        Assert.Equal(2, AssetDatabase.Instance.Search(id).Thumbnails.Count);
    }

    /// <summary>
    /// Reads the image Guid string that an ImageScreenData holds in its private m_ImageGuid field.
    /// </summary>
    static string ImageOf(GameObject screen) =>
        (string)typeof(ImageScreenData).GetField("m_ImageGuid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen.GetComponent<ImageScreenData>());

    [Fact]
    public void ToolbarPlacesAtTheCursorAppliesToTheObjectThereAndOntoTheSelection()
    {
        using TestScene scene = LoadScene();
        scene.Get<Camera>().transform.position = new Vector3(0, 2, -10);
        scene.Get<AssetsManager>().Setup(scene.Get<PluginProvider>().GetPlugins<IAssetsProvider>());
        var page = new VisualElement();
        // The clicks below on this element are what place or apply the slot's content.
        var workSpace = new VisualElement { name = "LocationViewWorkSpace" };
        page.Add(workSpace);
        scene.Get<UIPlacingToolbarController>().Setup(page);
        List<ObjectIdentifierData> objects = scene.Get<ObjectManager>().Objects;
        // The cursor stays at (960, 270) throughout, so every click targets the same spot under
        // the camera at (0, 2, -10).
        Input.SetMousePosition(new Vector3(960, 270, 0));

        // Slot 1 places a GameObject named Light with four data components, one of them LightData.
        UiScene.Click(page.Q<Button>("PlacingSlot1"));
        UiScene.Click(workSpace);
        GameObject light = objects.Last().gameObject;
        Assert.Equal(("Light", 4), (light.name, light.GetComponents<DataComponentBase>().Length));
        Assert.NotNull(light.GetComponent<LightData>());
        // Precision 2 compares z to two decimals.
        Assert.Equal(-3.07f, light.transform.position.z, 2);

        // Opens a slot's chooser, picks the asset by its button text and waits until the slot
        // shows it. Dynamic slots start at 6, so slot 6 is DynamicSlots[0] and slot 7 is
        // DynamicSlots[1].
        Guid Choose(int slot, string asset)
        {
            UiScene.Click(page.Q<Button>("PlacingSlotChooser" + slot));
            Click(page, asset);
            TestScene.RunUntil(() => page.Q<Button>("PlacingSlot" + slot).text == asset);
            return scene.Get<PlacingManager>().DynamicSlots[slot - 6].Asset.MetaData.Id;
        }
        Guid grid = Choose(6, "Grid");
        UiScene.Click(workSpace);
        GameObject screen = objects.Last().gameObject;
        // The placed screen is named after the asset and stores the Grid asset's id.
        Assert.Equal(("Grid", grid.ToString()), (screen.name, ImageOf(screen)));
        Assert.Equal((-1.6f, -3.07f), (screen.transform.position.x, (float)Math.Round(screen.transform.position.z, 2)));

        // The cursor over the screen applies the image chosen next instead of placing it.
        screen.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
        Guid white = Choose(7, "White");
        UiScene.Click(workSpace);
        // The count stays 2: the click swapped the screen's image to White instead of adding an
        // object.
        Assert.Equal((2, white.ToString()), (objects.Count, ImageOf(screen)));

        // Onto the selected light, which has no screen, the image comes as a new child screen.
        scene.Get<WorldEditor>().SelectedGameObjects.Add(new WorldEditor.SelectedObject { gameObject = light });
        UiScene.Click(page.Q<Button>("PlacingSlot7"));
        UiScene.Click(page.Q<Button>("PlaceOntoSelectionButton"));
        GameObject child = objects.Last().gameObject;
        // A third object, parented to the light, holding the White image.
        Assert.Equal((3, light.transform, white.ToString()), (objects.Count, child.transform.parent, ImageOf(child)));
    }
}
