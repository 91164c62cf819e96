/*
 * Checks UIScene page navigation. Scene builds an inactive root with four inactive UIPage
 * children, each with a PageLog that records show, hide and popup events; it sets Home as the
 * default page and then activates the root. Tests cover the single, additive and replace modes,
 * Back, page groups, BackUntil, dynamic pages loaded from registered prefabs, the MoreGames
 * webview, and saving and restoring state. The constructor clears the shared log and saved states
 * so each test starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UDesign;
using UnityEngine;
using Xunit;

public class PageLog : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every page, so log order follows event order across pages.
    /// </summary>
    public static readonly List<string> log = new List<string>();
    void Awake()
    {
        var page = GetComponent<UIPage>();
        page.onShowEnd.AddListener(() => log.Add(name + ":show"));
        page.onHideEnd.AddListener(() => log.Add(name + ":hide"));
        page.EnsureUIEvent(UIAssembly.UIEventType.OnPopup).AddListener(() => log.Add(name + ":popup"));
    }
}

public class UISceneTests : EngineTest
{
    public UISceneTests() { PageLog.log.Clear(); UIScene.ClearStateSave(); }

    // A UI scene as the Unity scene holds it: its pages are inactive children; others load by path.
    static UIScene Scene(string name, bool saveState = false, params DynamicUIPageCollection[] dynamic)
    {
        var go = UI(name);
        // Inactive while configured, so UIScene's Awake sees the default page, the flags and the
        // dynamic collections.
        go.SetActive(false);
        var scene = go.AddComponent<UIScene>();
        scene.defaultUIPage = "Home";
        scene.saveStateWhenDestroy = saveState;
        scene.debugLogOn = false;
        Set(scene, "_dynamicLoadPages", dynamic);
        foreach (var p in new[] { "Home", "Settings", "About", "Help" })
            UI(p, go.transform, typeof(UIPage), typeof(PageLog)).SetActive(false);
        go.SetActive(true);
        Frames(1);
        return scene;
    }

    static string[] Take() { var l = PageLog.log.ToArray(); PageLog.log.Clear(); return l; }
    /// <summary>
    /// Without includeInactive, GetComponentsInChildren returns only active pages, which are the
    /// ones in view.
    /// </summary>
    static string[] Shown(UIScene s) { return s.GetComponentsInChildren<UIPage>().Select(p => p.name).ToArray(); }

    [Fact]
    public void DefaultPageThenSingleAdditiveReplaceAndBack()
    {
        var scene = Scene("Main");
        var moves = new List<string>();
        scene.onPageTransition += (from, to) => moves.Add(from + ">" + to);
        Assert.Equal("Home", scene.currentPageID);
        Assert.Same(scene, UISceneManager.current);

        scene.ToPage("Settings");
        // Additive keeps Settings in view under About.
        scene.ToPage("About", UIScene.PageMode.Additive);
        Assert.Equal(new[] { "Settings", "About" }, Shown(scene));
        // Replace swaps the top page, About, for Help and leaves Settings in view.
        scene.ToPage("Help", UIScene.PageMode.Replace);
        Assert.Equal(new[] { "Settings", "Help" }, Shown(scene));
        // About's replacement logs hide and then popup, so a replaced page is popped.
        Assert.Equal(new[] { "Home:show", "Home:hide", "Settings:show", "About:show", "About:hide", "About:popup", "Help:show" }, Take());
        // Index 0 is the bottom of the stack.
        Assert.Equal(new[] { "Home", "Settings", "Help" }, new[] { 0, 1, 2 }.Select(scene.GetPageName));

        scene.Back();
        // Two Backs go from Help to Settings to Home.
        scene.Back();
        Assert.Equal(new[] { "Home" }, Shown(scene));
        // Backing out of the last page leaves no current page, and the transition is logged with
        // an empty destination.
        scene.Back();
        Assert.Null(scene.currentPageID);
        Assert.Empty(Shown(scene));
        Assert.Equal(new[] { "Home>Settings", "Settings>About", "About>Help", "Help>Settings", "Settings>Home", "Home>" }, moves);
    }

    [Fact]
    public void GroupsStackAndBackUntilPopsTheGroupsThatLackThePage()
    {
        var scene = Scene("Main");
        scene.ToPage("Settings");
        // A page group starts a new layer, so only About is in view.
        scene.ToPageGroup("About");
        Assert.Equal(new[] { "About" }, Shown(scene));
        // Positive indices begin with the newest group's page and then list the earlier group's
        // pages from the bottom; index 3 is past the end, so null.
        Assert.Equal(new[] { "About", "Home", "Settings", null }, new[] { 0, 1, 2, 3 }.Select(scene.GetPageName));
        // Negative indices count back from the end of the same order: Settings, Home, About.
        Assert.Equal(new[] { "Settings", "Home", "About" }, new[] { -1, -2, -3 }.Select(scene.GetPageName));
        int group, page;
        scene.LastIndexOfPage("Settings", out group, out page);
        // Group 1 is the earlier group, holding Home at 0 and Settings at 1; a page found nowhere
        // gives -1 for both.
        Assert.Equal((1, 1), (group, page));
        scene.LastIndexOfPage("Home", out group, out page);
        Assert.Equal((1, 0), (group, page));
        scene.LastIndexOfPage("Nowhere", out group, out page);
        Assert.Equal((-1, -1), (group, page));

        // Back removes the About group, and Settings shows again.
        scene.Back();
        Assert.Equal(new[] { "Settings" }, Shown(scene));
        scene.ToPageGroup("About");
        scene.ToPage("Help", UIScene.PageMode.Additive);
        // BackUntil pops Help, the About group and Settings, then returns true with Home current.
        Assert.True(scene.BackUntil("Home"));
        Assert.Equal(new[] { "Home" }, Shown(scene));
        var attached = new List<string>();
        UIScene.onUIAttached = (name, ui) => attached.Add(name);
        scene.AddUI(UI("Extra", null, typeof(UIAssembly)).GetComponent<UIAssembly>());
        // Cleared again at once because the handler is static and would outlive this test.
        UIScene.onUIAttached = null;
        Assert.Equal(new[] { "Extra" }, attached);
        // A missing page makes BackUntil pop everything and return false.
        Assert.False(scene.BackUntil("Nowhere"));
        Assert.Null(scene.currentPageID);
        Assert.Empty(Shown(scene));
    }

    [Fact]
    public void DynamicPagesLoadThroughTheCacheAndUnloadAsTheirStrategySays()
    {
        // Shop unloads when popped, Ranks when hidden.
        foreach (var (name, strategy) in new[] { ("Shop", UnloadStrategy.Strategy.WhenPop), ("Ranks", UnloadStrategy.Strategy.WhenHide) })
        {
            var prefab = UI(name);
            prefab.SetActive(false);
            foreach (var t in new[] { typeof(UIPage), typeof(PageLog), typeof(UnloadStrategy) }) prefab.AddComponent(t);
            Set(prefab.GetComponent<UnloadStrategy>(), "_strategy", strategy);
            // Registered under the same paths listed in _assetPaths below.
            Resources.Register("UI/" + name, prefab);
        }
        var pages = ScriptableObject.CreateInstance<DynamicUIPageCollection>();
        Set(pages, "_assetPaths", new[] { "UI/Shop", "UI/Ranks" });
        var scene = Scene("Main", false, pages);

        var act = scene.ToPageGroupAsync("Shop");
        // The load is asynchronous, so Home stays current until the operation stops waiting.
        Assert.Equal("Home", scene.currentPageID);
        Assert.True(Until(() => !act.keepWaiting));
        Assert.Equal("Shop", scene.currentPageID);
        Assert.Equal(new[] { "Shop" }, Shown(scene));
        scene.Back();
        // One frame after Shop is popped, its WhenPop strategy has unloaded it.
        Frames(1);
        Assert.Null(scene.GetPage("Shop"));
        Assert.Equal(new[] { "Home" }, Shown(scene));

        scene.ToPage("Ranks");
        scene.ToPage("Shop");
        Frames(1);
        // Ranks is unloaded once Shop hides it, even though it is still on the stack. Backing to
        // it shows it again, as the log below records.
        Assert.Null(scene.GetPage("Ranks"));
        scene.Back();
        Assert.Equal(new[] { "Ranks" }, Shown(scene));
        Assert.Equal(new[] { "Home:show", "Shop:show", "Home:hide", "Shop:hide", "Shop:popup", "Home:show", "Home:hide", "Ranks:show", "Ranks:hide", "Shop:show", "Shop:hide", "Shop:popup", "Ranks:show" },
            Take());
        // An unknown page name throws, and the message names the page.
        var e = Assert.Throws<Exception>(() => scene.ToPage("Nowhere"));
        Assert.Contains("Can not find dynamic Page named:Nowhere", e.Message);
        Assert.Empty(errors);
    }

    [Fact]
    public void MoreGamesPageOpensItsWebviewAndItsCloseGoesBack()
    {
        var scene = Scene("Main");
        var page = UI("MoreGames", scene.transform);
        page.SetActive(false);
        page.AddComponent<UIPage>();
        // The close event is taken from MoreGamesPage; the test counts how often it fires.
        var closed = page.AddComponent<MoreGamesPage>().onClose;
        int closes = 0;
        closed.AddListener(() => closes++);
        scene.ToPage("MoreGames", UIScene.PageMode.Additive);
        var web = UnityEngine.Object.FindObjectOfType<SelleNix.Webview.UWebview>();
        Assert.Contains("language=English&channel=googleplay&fromUnity=true", web.url);

        // Closing the webview fires onClose once, goes back to Home and deactivates the webview.
        web.Close();
        Assert.Equal((1, "Home"), (closes, scene.currentPageID));
        Assert.False(web.gameObject.activeSelf);
    }

    [Fact]
    public void StateSavedAtDestroyIsRestoredOnceByName()
    {
        // This scene saves its state when destroyed: Home, Settings added on top, then an About
        // group.
        var scene = Scene("Saved", true);
        scene.ToPage("Settings", UIScene.PageMode.Additive);
        scene.ToPageGroup("About");
        UnityEngine.Object.Destroy(scene.gameObject);
        Frames(1);
        Assert.True(UIScene.HasStateSave("Saved"));

        // A new scene with the same name picks up the saved state and starts on About.
        scene = Scene("Saved");
        Assert.Equal("About", scene.currentPageID);
        Assert.Equal(new[] { "About" }, Shown(scene));
        scene.Back();
        // Backing out of the restored group shows Home and Settings again, so the whole stack was
        // restored, and the save is used up.
        Assert.Equal(new[] { "Home", "Settings" }, Shown(scene));
        Assert.False(UIScene.HasStateSave("Saved"));
        Assert.Same(scene, UISceneManager.GetScene("Saved"));
        UnityEngine.Object.Destroy(scene.gameObject);
        Frames(1);
        // The second scene did not save, so a third one starts again at the default, Home.
        Assert.Equal("Home", Scene("Saved").currentPageID);
        Assert.Throws<Exception>(() => UISceneManager.SetActiveScene("Nowhere"));
    }
}
