using System;
using System.IO;
using AssetBundles;
using SelleNix.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : EngineTest
{
    [Serializable] public class Status { public int dayIndex; public bool isCompleted; }

    [Fact]
    public void IOUtil_round_trips_an_object_under_its_type_name()
    {
        IOUtil.SerializeObjectToFile(new Status { dayIndex = 12, isCompleted = true });
        var read = IOUtil.DeserializeObjectFromFile<Status>();
        Assert.Equal((12, true), (read.dayIndex, read.isCompleted));
    }

    [Fact]
    public void Boot_loads_without_bundles_or_every_bundle_and_opens_Main_and_UAssets_copies_registered_prefabs()
    {
        new GameObject("Boot").AddComponent<Boot>();
        Assert.True(Until(() => SceneManager.loadRequests.Contains("Main")));
        Assert.Empty(errors);

        var prefab = new GameObject("UnlockText", typeof(RectTransform));
        prefab.AddComponent<Text>().text = "Unlocked!";
        new GameObject("Shadow", typeof(RectTransform)).transform.SetParent(prefab.transform, false);
        Resources.Register("Assets/Prefabs/UnlockText.prefab", prefab);
        var a = UAssets.LoadInstantiate<Text>("Assets/Prefabs/UnlockText.prefab");
        var b = UAssets.LoadInstantiate<Text>("Assets/Prefabs/UnlockText.prefab");
        Assert.Equal(("Shadow", "Unlocked!"), (a.transform.GetChild(0).name, a.text));
        Assert.True(a != b && a.gameObject != prefab && b.gameObject != prefab);
        Assert.Null(UAssets.LoadInstantiate<GameObject>("Assets/Prefabs/None.prefab"));

        var data = Application.dataPath;
        Application.dataPath = persistentPath;
        Directory.CreateDirectory(AssetBundleManager.BundleFolder);
        foreach (var f in new[] { "Android", "ui" }) File.WriteAllText(Path.Combine(AssetBundleManager.BundleFolder, f), "");
        new GameObject("Boot").AddComponent<Boot>();
        var loaded = Until(() => AssetBundleManager.GetLoadedAssetBundle("ui", out _) != null);
        Application.dataPath = data;
        Assert.True(loaded);
    }
}
