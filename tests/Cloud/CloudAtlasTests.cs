// CloudAtlas on its Test screen against the stand-in ad server. Launch() is a fresh start of the app for
// CloudAtlas's statics; Resume() is the app coming back from the background (a new session).
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using CA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CloudAtlasTests : NetTest
{
    readonly Test screen;
    readonly Text status;

    public CloudAtlasTests()
    {
        RuntimeHelpers.RunClassConstructor(typeof(CloudAtlas).TypeHandle);
        PlayerPrefs.DeleteAll();
        Launch();
        var root = UI("Test");
        root.SetActive(false);
        screen = root.AddComponent<Test>();
        status = Set(screen, "status", UI("Status", root.transform, typeof(Text)).GetComponent<Text>()).status;
        root.SetActive(true);
        var display = UI("CA_Portrait_Display");
        display.SetActive(false);
        var d = display.AddComponent<Display>();
        var panel = UI("Panel", display.transform);
        Set(d, "panel", panel.transform);
        foreach (var (f, t) in new[] { ("image", typeof(Image)), ("icon", typeof(Image)), ("appName", typeof(Text)), ("catagory", typeof(Text)), ("des", typeof(Text)), ("close", typeof(Button)), ("download", typeof(Button)) })
            Set(d, f, UI(f, panel.transform, t).GetComponent(t));
        Resources.Register("CA_Portrait_Display", display);
    }

    static void Launch() { Relaunch.Statics(typeof(Database)); Relaunch.Statics(typeof(CloudAtlas)); }

    static void Resume() { GameObject.Find("CloudAtlas").SendMessage("OnApplicationPause", false); }

    static void ShownHoursAgo(double hours)
    {
        PlayerPrefs.SetString("cloud_atkas_last_showtime_" + CloudAtlas.adInfo.package, DateTime.Now.AddHours(-hours).ToBinary().ToString());
    }

    void Request()
    {
        var cached = 0;
        CloudAtlas.onAdCached += () => cached++;
        screen.OnInit();
        Assert.Equal("initing...", status.text);
        Assert.True(Wait(() => cached == 1), string.Join("\n", errors));
    }

    [Fact]
    public void TestScreen_requests_and_caches_the_ad_and_shows_it_from_the_second_session()
    {
        Request();
        Assert.Equal("Get Ad success,canShow = False", status.text);
        var ad = CloudAtlas.adInfo;
        Assert.Equal("com.example.sampleapp1", ad.package);
        Assert.Contains(ad.download, Database.LoadResponse());
        Assert.True(Database.Exist(ad.imageHorizontal) && Database.Exist(ad.icon));
        Assert.Equal((640, 96), (CloudAtlas.texture.width, CloudAtlas.icon.width));
        screen.OnShow();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Display>());

        Resume();
        screen.OnShow();
        var d = UnityEngine.Object.FindObjectsOfType<Display>().Single();
        Assert.Equal(("Block Puzzle", "Puzzle", ad.desc), (d.appName.text, d.catagory.text, d.des.text));
        Assert.Same(CloudAtlas.texture, d.image.sprite.texture);
        Assert.Same(CloudAtlas.icon, d.icon.sprite.texture);
        Assert.Equal((1, 2), (Database.GetShowCount(ad.package), Database.lastShowSessionIndex));
        Seconds(3.5f);
        Assert.True(d.gameObject.activeSelf);
        Seconds(1f);
        Assert.False(d.gameObject.activeSelf);
        Assert.All(errors, e => Assert.Contains("NameNotFoundException: com.example.sampleapp1", e));
    }

    [Fact]
    public void CanShow_waits_out_the_hours_and_sessions_and_skips_installed_apps()
    {
        Request();
        Resume();
        CloudAtlas.internalHour = 2;
        CloudAtlas.internalSessions = 1;
        var clicks = 0;
        CloudAtlas.onAdClicked += () => clicks++;
        CloudAtlas.Show();
        var d = UnityEngine.Object.FindObjectsOfType<Display>().Single();
        Click(d.download.gameObject);
        Assert.Equal((1, CloudAtlas.adInfo.download), (clicks, Application.openedUrls.Single()));
        Assert.False(d.gameObject.activeSelf);

        ShownHoursAgo(3);
        Assert.False(CloudAtlas.canShow);
        Resume();
        Assert.True(CloudAtlas.canShow);
        ShownHoursAgo(1.5);
        Assert.False(CloudAtlas.canShow);
        ShownHoursAgo(3);
        screen.IsInstalled();
        Assert.Equal("False", status.text);
        AndroidDevice.Install("com.example.sampleapp1");
        screen.IsInstalled();
        Assert.Equal("True", status.text);
        Assert.False(CloudAtlas.canShow);
    }

    [Fact]
    public void A_launch_takes_the_cached_ad_until_it_was_shown_and_a_failed_request_tells_it()
    {
        Request();
        var ad = CloudAtlas.adInfo;
        server.Dispose();
        screen.OnInit();
        Assert.True(Wait(() => status.text != "initing..."));
        Assert.Contains("refused", status.text);
        Launch();
        Assert.Equal(ad.id, CloudAtlas.adInfo.id);
        Assert.True(CloudAtlas.hasCachedAd && CloudAtlas.canShow);
        Assert.Equal((640, 360), (CloudAtlas.texture.width, CloudAtlas.texture.height));
        CloudAtlas.Show();
        Assert.Equal(1, Database.GetShowCount(ad.package));
        Launch();
        Assert.Null(CloudAtlas.adInfo);
        Assert.False(CloudAtlas.hasCachedAd);
    }
}

static class Relaunch
{
    /// <summary>A class as a new start of the app meets it: statics cleared, the static constructor run again.</summary>
    public static void Statics(Type t)
    {
        foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
        {
            if (f.GetValue(null) is Component c && c) UnityEngine.Object.DestroyImmediate(c.gameObject);
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        var cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
        var il = cctor.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        cctor.Invoke(null, null);
    }
}
