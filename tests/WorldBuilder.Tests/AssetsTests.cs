using System;
using System.Collections.Generic;
using System.Linq;
using CyvaZo.AssetManagment;
using Daltavio.Processes;
using UnityEngine;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins;
using Xunit;

public class AssetsTests
{
    static readonly List<AssetTypes> AllTypes = Enum.GetValues<AssetTypes>().ToList();

    static ReferenceProvider NewReferenceProvider()
    {
        Environment.SetEnvironmentVariable(Application.DataRootVariable, RepoPaths.NewTempFolder());
        return new GameObject("References").AddComponent<ReferenceProvider>();
    }

    static void RunUntil(Func<bool> done)
    {
        for (int frame = 0; frame < 600 && !done(); frame++)
            FrameLoop.Step();
        Assert.True(done());
    }

    [Fact]
    public void BuiltInListLoadsIntoTheDatabase()
    {
        ReferenceProvider references = NewReferenceProvider();
        int before = AssetDatabase.Instance.Search(AllTypes).Count;

        new BuiltInAssetsProvider().Setup(references);

        Assert.Same(AssetDatabase.Instance, references.AssetDatabase);
        Assert.Equal(before + 3, AssetDatabase.Instance.Search(AllTypes).Count);
        List<Asset> images = AssetDatabase.Instance.Search(new List<AssetTypes> { AssetTypes.Images });
        Assert.All(images, image => Assert.Equal(AssetTypes.Images, image.MetaData.AssetType));
        Assert.Equal(new[] { "White", "Grid" }, images.Where(image => image.Url.StartsWith("BuiltInAssets/")).Select(image => image.MetaData.Name));
        Asset welcome = references.AssetDatabase.Search(new Guid("a759ff8d-4e87-4203-adfe-51e269181b00"));
        Assert.Equal(("Welcome", AssetTypes.TextFiles, false), (welcome.MetaData.Name, welcome.MetaData.AssetType, welcome.IsLoaded));

        // Loading reads the shipped file.
        Asset loaded = null;
        welcome.OnAssetLoaded += asset => loaded = asset;
        welcome.Load();
        RunUntil(() => welcome.IsLoaded);
        Assert.Same(welcome, loaded);
        Assert.Equal("Welcome to this world.\n", ((TextAsset)welcome.GetObject()).text);
    }
}
