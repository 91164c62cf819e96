// The Main scene's objects the rest jobs use, built as the scene holds them: the canvas with
// ApplicationView, the main stack and its views, the level panel with its prefabs.
using System.Reflection;
using SelleNix.UI;
using UnityEngine;
using UnityEngine.UI;

public abstract class RestScene : AdsTest
{
    protected RestScene()
    {
        // Game state is static: each test starts from a fresh one.
        Static(typeof(UserData), "_storagePath").SetValue(null, persistentPath);
        Static(typeof(UserData), "onGoldUpdate").SetValue(null, null);
        Static(typeof(Navigation), "onSceneChanged").SetValue(null, null);
        UserData.isDailyMode = false;
        foreach (var f in new[] { Static(typeof(DialogManager), "_dialogMap"), Static(typeof(Navigation), "_scene"), Static(typeof(Navigation), "_sceneStack") })
            f.FieldType.GetMethod("Clear").Invoke(f.GetValue(null), null);
        Umeng.Analytics.events.Clear();
        UnityEngine.Analytics.Analytics.events.Clear();
    }

    protected static FieldInfo Static(System.Type t, string name) { return t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static); }

    protected static Sprite Sprite(string name) { var s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }
    protected static T Add<T>(string name, Transform parent, params System.Type[] more) where T : Component { return UI(name, parent, more).AddComponent<T>(); }
    protected static Text Label(string name, Transform parent) { return UI(name, parent, typeof(Text)).GetComponent<Text>(); }

    // A prefab asset: active itself, kept under an inactive holder so that only its copies wake.
    protected static GameObject Prefab(string name)
    {
        var holder = UI("Prefabs");
        holder.SetActive(false);
        return UI(name, holder.transform);
    }

    // The canvas (ApplicationView, against a 1080x1920 reference) and the main stack, one UIView per
    // name, the first shown at Start. The canvas stays inactive until Run, so that the views' scripts
    // get their fields first, as a scene loads.
    protected static UIStack MainScene(params string[] views)
    {
        var canvas = UI("Canvas", null, typeof(CanvasScaler));
        canvas.SetActive(false);
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        canvas.AddComponent<ApplicationView>();
        var root = UI("main", canvas.transform);
        Set(root.AddComponent<UIStack>(), "_defaultView", views[0]);
        foreach (var v in views) UI(v, root.transform, typeof(UIView));
        return root.GetComponent<UIStack>();
    }

    protected static GameObject View(UIStack stack, string name) { return stack.FindView(name).gameObject; }
    protected static void Run(UIStack stack) { stack.transform.parent.gameObject.SetActive(true); Frames(1); }

    // The level panel view as the scene holds it: its scroll of five pages, the page and page-point prefabs.
    protected static LevelPanel LevelPanel(GameObject view)
    {
        ((RectTransform)view.transform).sizeDelta = new Vector2(480, 854);
        var panel = view.AddComponent<LevelPanel>();
        panel.content = UI("Content", view.transform).transform;
        view.AddComponent<ScrollRect>().content = (RectTransform)panel.content;
        view.AddComponent<FixedRectScroll>().fixedItemCount = 5;
        var page = Prefab("LevelPage").AddComponent<LevelPage>();
        Set(page, "_dialog", UI("Dialog", page.transform).transform);
        page.IconRank = Sprite("rank");
        page.IconLock = Sprite("lock");
        page.title = Add<HardTitle>("Title", page.transform, typeof(Image));
        Set(page.title, "_text", Label("Text", page.title.transform));
        Set(page.title, "_bgImages", new Sprite[0]);
        page.icon = Add<Image>("Icon", page.transform);
        page.entry = Add<LevelEntry>("Entry", page.transform);
        page.entry.rankGold = Add<Image>("Gold", page.entry.transform);
        page.entry.percent = Label("Percent", page.entry.transform);
        page.entry.lockImage = Add<Image>("Lock", page.entry.transform);
        Set(page, "_leaderboardButton", Add<Button>("Rank", page.transform, typeof(Image)));
        var point = Prefab("PagePoint").AddComponent<PagePoint>();
        point.gameObject.AddComponent<Image>();
        point.white = Sprite("white");
        point.grey = Sprite("grey");
        panel.PrefabLevelPage = page.gameObject;
        panel.PrefabPagePoint = point.gameObject;
        return panel;
    }
}
