/*
 * Tests the asset pipeline against the shared AssetDatabase singleton: built-in assets, local
 * imports into a temporary project, applying a text asset to a text object, and a video node
 * reading an imported clip. xUnit builds a fresh instance for each test, so the field initializers
 * give every test its own ReferenceProvider, project folder and source folder, and the constructor
 * makes that folder the current project. Import starts an importer process and pumps frames until
 * it finishes. Imported then checks that a successful result is registered and stored under
 * Assets/<Id>. Dispose removes the assets stored under this test's project before the next test
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyvaZo.AssetManagment;
using Daltavio.Processes;
using SkiaSharp;
using UnityEngine;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;
using WorldBuilder.Nodes;
using WorldBuilder.Nodes.IO;
using WorldBuilder.Plugins;
using WorldBuilder.Settings;
using Xunit;

public class AssetsTests : IDisposable
{
    /// <summary>
    /// Every value of the enum, so Search(AllTypes) counts the whole database whatever the asset
    /// type.
    /// </summary>
    static readonly List<AssetTypes> AllTypes = Enum.GetValues<AssetTypes>().ToList();

    /// <summary>
    /// Points the data root variable at a new empty temporary folder, then adds a ReferenceProvider
    /// on a new GameObject; every caller destroys that GameObject when done.
    /// </summary>
    static ReferenceProvider NewReferenceProvider()
    {
        Environment.SetEnvironmentVariable(Application.DataRootVariable, RepoPaths.NewTempFolder());
        return new GameObject("References").AddComponent<ReferenceProvider>();
    }

    /// <summary>
    /// Pumps frames until the condition holds, passing TestScene a fixed limit of 10.
    /// </summary>
    static void RunUntil(Func<bool> done) => TestScene.RunUntil(done, 10);

    [Fact]
    public void BuiltInListLoadsIntoTheDatabase()
    {
        ReferenceProvider references = NewReferenceProvider();
        // Other tests may already have filled the shared database, so counts are compared against
        // this baseline rather than checked as absolutes.
        int before = AssetDatabase.Instance.Search(AllTypes).Count;

        new BuiltInAssetsProvider().Setup(references);

        Assert.Same(AssetDatabase.Instance, references.AssetDatabase);
        // One Setup adds exactly three assets: with 10 already present the count must become 13.
        Assert.Equal(before + 3, AssetDatabase.Instance.Search(AllTypes).Count);
        List<Asset> images = AssetDatabase.Instance.Search(new List<AssetTypes> { AssetTypes.Images });
        Assert.All(images, image => Assert.Equal(AssetTypes.Images, image.MetaData.AssetType));
        // The built-ins may have been added several times, so only the last two built-in images in
        // search order are checked, picked by their Url prefix.
        Assert.Equal(new[] { "White", "Grid" }, images.Where(image => image.Url.StartsWith("BuiltInAssets/")).Select(image => image.MetaData.Name).TakeLast(2));
        // The one this provider added: other tests' providers add (and may load) it too.
        Asset welcome = AssetDatabase.Instance.Search(AllTypes).Last(asset => asset.MetaData.Id == new Guid("a759ff8d-4e87-4203-adfe-51e269181b00"));
        // Right after Setup the asset is described in the database but not yet loaded.
        Assert.Equal(("Welcome", AssetTypes.TextFiles, false), (welcome.MetaData.Name, welcome.MetaData.AssetType, welcome.IsLoaded));

        // Loading reads the shipped file.
        Asset loaded = null;
        // Loading completes over later frames, so the handler is attached before Load and captures
        // the asset the event passes.
        welcome.OnAssetLoaded += asset => loaded = asset;
        welcome.Load();
        RunUntil(() => welcome.IsLoaded);
        Assert.Same(welcome, loaded);
        // The loaded object is a TextAsset holding the shipped file's exact text, trailing newline
        // included.
        Assert.Equal("Welcome to this world.\n", ((TextAsset)welcome.GetObject()).text);
        UnityEngine.Object.Destroy(references.gameObject);
    }

    // A project whose Assets folder the imports go into; the files to import lie in their own folder.
    readonly ReferenceProvider m_References = NewReferenceProvider();

    public void Dispose()
    {
        // The database is the builder's one instance: what these tests imported leaves it, so other tests see only their own.
        AssetDatabase.Instance.RemoveAssets(asset => asset.FilePaths != null && asset.FilePaths.Any(path => path.StartsWith(m_Project)));
        // Destroy only takes effect at the end of a Unity frame, so one FrameLoop.Step lets the
        // provider go before the next test starts.
        UnityEngine.Object.Destroy(m_References.gameObject);
        FrameLoop.Step();
    }
    /// <summary>
    /// Field initializers run in textual order before the constructor body, so both folders exist
    /// by the time the constructor opens the project.
    /// </summary>
    readonly string m_Project = RepoPaths.NewTempFolder();
    readonly string m_Sources = RepoPaths.NewTempFolder();

    public AssetsTests()
    {
        // Imports land under m_Project because it is the current project; the sources sit in a
        // separate temporary folder.
        ProjectManager.SetCurrentProject(new Project(m_Project, new SettingsSystem(), new BuilderProjectSettings()));
    }

    /// <summary>
    /// Writes the bytes under the given name in the sources folder and returns the full path; a
    /// repeated name overwrites the earlier file.
    /// </summary>
    string Source(string name, byte[] content)
    {
        File.WriteAllBytes(Path.Combine(m_Sources, name), content);
        return Path.Combine(m_Sources, name);
    }

    /// <summary>
    /// Encodes a blank bitmap of the given size as PNG; only its size matters to the assertions.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        using var bitmap = new SKBitmap(width, height);
        return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    /// <summary>
    /// Imports under the name Mine with every other option empty, then pumps frames until the
    /// process finishes; the process is returned whether it succeeded or failed.
    /// </summary>
    Process Import(AssetTypes type, params string[] paths)
    {
        Process import = m_References.AssetImporter.CreateImportProcess(
            new ImportData(type, "Mine", "", "", new List<string>(), "", "", "", "", paths));
        import.Start();
        RunUntil(import.IsFinished);
        return import;
    }

    /// <summary>
    /// Asserts success plus the invariants of a stored import: the database returns this very
    /// instance by Id and under its type, and each file exists in the project's Assets/&lt;Id&gt;
    /// folder, e.g. m_Project/Assets/&lt;Id&gt;/photo.png.
    /// </summary>
    Asset Imported(Process import)
    {
        Assert.Equal(Process.ProcessStatus.SUCCESS, import.Status);
        Asset asset = ((ImportAssetProcess)import).ImportedAsset;
        Assert.Same(asset, AssetDatabase.Instance.Search(asset.MetaData.Id));
        Assert.Contains(asset, AssetDatabase.Instance.Search(new List<AssetTypes> { asset.MetaData.AssetType }));
        Assert.All(asset.FilePaths, path => Assert.Equal(Path.Combine(m_Project, "Assets", asset.MetaData.Id.ToString()), Path.GetDirectoryName(path)));
        Assert.All(asset.FilePaths, path => Assert.True(File.Exists(path)));
        return asset;
    }

    [Fact]
    public void ImportedImageLandsInAssetsWithADownSizedThumbnail()
    {
        Asset asset = Imported(Import(AssetTypes.Images, Source("photo.png", Png(600, 400))));

        // The name comes from ImportData, while the stored file keeps the source file's name.
        Assert.Equal(("Mine", "photo.png"), (asset.MetaData.Name, Path.GetFileName(asset.Url)));
        Thumbnail thumbnail = Assert.Single(asset.Thumbnails);
        // The thumbnail is 256 wide with the aspect kept: 400 × 256 / 600 ≈ 170.7, asserted as
        // 171, while the asset's own texture keeps its width of 600.
        Assert.Equal((Thumbnail.ThumbnailType.Image, 256, 171), (thumbnail.Type, thumbnail.Texture.width, thumbnail.Texture.height));
        Assert.Equal(600, ((Texture2D)asset.GetObject()).width);
    }

    [Fact]
    public void ImportedVideoGetsAVideoThumbnail()
    {
        // Four bytes are enough as content here, and the upper-case .MP4 ending is still accepted
        // as a video.
        Asset asset = Imported(Import(AssetTypes.Videos, Source("clip.MP4", new byte[] { 0, 0, 0, 32 })));

        Thumbnail thumbnail = Assert.Single(asset.Thumbnails);
        // The video thumbnail's Path is the stored clip's Url.
        Assert.Equal((Thumbnail.ThumbnailType.Video, asset.Url), (thumbnail.Type, thumbnail.Path));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("notes.txt")]
    public void ImportWithoutAFileOrWithAnEndingTheTypeDoesNotTakeAddsNothing(string file)
    {
        int before = AssetDatabase.Instance.Search(AllTypes).Count;

        // null gives an import with no paths; notes.txt gives a file whose ending an image import
        // rejects.
        Process import = Import(AssetTypes.Images, file == null ? new string[0] : new[] { Source(file, new byte[] { 65 }) });

        Assert.Equal(Process.ProcessStatus.Failed, import.Status);
        Assert.Equal(before, AssetDatabase.Instance.Search(AllTypes).Count);
        // A failed import leaves no Assets folder behind, not just no database entry.
        Assert.False(Directory.Exists(Path.Combine(m_Project, "Assets")));
    }

    [Fact]
    public void AppliedJsonTextFileGivesTheTextObjectItsKeysAndAPlainOneNone()
    {
        Asset keys = Imported(Import(AssetTypes.TextFiles, Source("texts.json", System.Text.Encoding.UTF8.GetBytes("{\"a\": \"Alpha\", \"b\": \"Beta\"}"))));
        Asset plain = Imported(Import(AssetTypes.TextFiles, Source("notes.txt", System.Text.Encoding.UTF8.GetBytes("Just text"))));
        var text = new GameObject("Text").AddComponent<TextObjectData>();

        // Applying the JSON asset fills the object's text library with its keys and selects the
        // first one, a.
        AssetApplier.ApplyAsset(keys, text.gameObject);
        Assert.Equal(("a b", "a"), (string.Join(" ", text.TextData.TextLibrary.Keys), text.TextKey));
        // Applying a plain text asset to the same object empties the entries the JSON asset put
        // there.
        AssetApplier.ApplyAsset(plain, text.gameObject);
        Assert.Equal(0, text.TextData.EntriesCount);
    }

    [Fact]
    public void VideoPlayerNodePlaysTheImportedVideoOfItsScreen()
    {
        Asset clip = Imported(Import(AssetTypes.Videos, Source("clip.mp4", new byte[] { 0, 0, 0, 32 })));
        using var scene = new LogicTests.LogicScene();
        var g = new LogicTests.Graph();
        g.Last = g.Node(UpdateNode.NODE_GUID, "", ">f");
        var video = g.Then(g.Node(VideoPlayerNode.NODE_GUID, ">>>fo", ">b", clip.MetaData.Id.ToString(), NodeBase.VarMode.getter));
        // Input 4 is wired to a fresh connection id; the source registered below answers that id
        // with the screen's Guid.
        Guid screenOutput = video.Inputs[4].ConnectionGuid = Guid.NewGuid();
        scene.Open("Cinema", g);
        ObjectIdentifierData screen = scene.PlaceObject("Screen");
        screen.gameObject.AddComponent<VideoScreenData>();
        new LogicTests.Source(scene.Tree, o => new GameObjectOutput(scene.Tree, o, screenOutput, () => screen.Guid));

        scene.Simulate(1);

        // After one simulated step, output 1 of the video node is expected to be true.
        Assert.True(scene.Output<BoolOutput>(video, 1).BoolValue);
    }
}
