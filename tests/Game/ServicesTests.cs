using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AssetBundles;
using SelleNix.Crypt;
using SelleNix.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : EngineTest
{
    [Serializable] public class Status { public int dayIndex; public bool isCompleted; }

    [Fact]
    public void IOUtil_round_trips_under_the_type_name_or_a_given_name_and_misses_as_null()
    {
        Assert.Null(IOUtil.DeserializeObjectFromFile<Status>());
        IOUtil.SerializeObjectToFile(new Status { dayIndex = 12, isCompleted = true });
        IOUtil.SerializeObjectToFile(new Status { dayIndex = 7 }, "Other");
        Assert.True(File.Exists(Path.Combine(persistentPath, "Status")));
        var read = IOUtil.DeserializeObjectFromFile<Status>();
        Assert.Equal((12, true), (read.dayIndex, read.isCompleted));
        Assert.Equal(7, IOUtil.DeserializeObjectFromFile<Status>("Other").dayIndex);
    }

    [Fact]
    public void RSAEncrypt_gives_Base64_that_the_private_key_decrypts()
    {
        using var rsa = RSA.Create(2048);
        var cipher = CryptUtil.RSAEncrypt(rsa.ToXmlString(false), "1234");
        Assert.Equal("1234", Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(cipher), RSAEncryptionPadding.Pkcs1)));
        Assert.NotEqual(cipher, CryptUtil.RSAEncrypt(rsa.ToXmlString(false), "1234"));

        // The shipped public key is the half of the server's private key.
        using var server = RSA.Create();
        server.FromXmlString(File.ReadAllText(Path.Combine(Application.dataPath, "stubs/Server/private_key")));
        var shipped = CryptUtil.RSAEncrypt(GameConstant.publicKey, "42");
        Assert.Equal("42", Encoding.UTF8.GetString(server.Decrypt(Convert.FromBase64String(shipped), RSAEncryptionPadding.Pkcs1)));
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

    [Fact]
    public void AssetBundle_asset_operation_waits_for_its_bundle_and_reports_a_missing_one()
    {
        var op = new AssetBundleLoadAssetOperationFull("nosuchbundle", "Assets/Prefabs/X.prefab", typeof(GameObject));
        Assert.True(op.Update());
        Assert.False(op.IsDone());
        AssetBundleManager.LoadAssetBundle("nosuchbundle");
        Assert.False(op.Update());
        Assert.True(op.IsDone());
        Assert.Null(op.GetAsset<GameObject>());
    }
}
