/*
 * The game's asset loading. Initialize loads the asset bundle manifest and LoadAllAssetBundles every
 * bundle it names, when the game ships bundles; assets are then taken from the loaded bundles first
 * and from Resources otherwise (so also when there are none).
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using AssetBundles;
using UnityEngine;
using Object = UnityEngine.Object;

public static class UAssets
{
    public static bool hasAssetBundles => File.Exists(Path.Combine(AssetBundleManager.BundleFolder, AssetBundleManager.PlatformName));

    public static IEnumerator Initialize()
    {
        if (!hasAssetBundles) yield break;
        yield return AssetBundleManager.Initialize();
    }

    public static IEnumerator LoadAllAssetBundles(Action<string> onError)
    {
        var manifest = AssetBundleManager.AssetBundleManifestObject;
        if (manifest == null) yield break;
        foreach (var name in manifest.GetAllAssetBundles())
        {
            AssetBundleManager.LoadAssetBundle(name);
            var op = new AssetBundleLoadSelfOperation(name);
            AssetBundleManager.Track(op);
            yield return op;
            if (op.hasError) onError(op.error);
        }
    }

    static T LoadAsset<T>(string assetPath) where T : Object
    {
        foreach (var loaded in AssetBundleManager.loadedBundles.ToArray())
        {
            var asset = loaded.m_AssetBundle.LoadAsset<T>(assetPath);
            if (asset != null) return asset;
        }
        return Resources.Load<T>(assetPath);
    }

    /// <summary>A new copy of the asset at the path, or null when there is none.</summary>
    public static T LoadInstantiate<T>(string assetPath) where T : Object
    {
        var asset = LoadAsset<T>(assetPath);
        return asset == null ? null : Object.Instantiate(asset);
    }
}
