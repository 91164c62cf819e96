// The Main scene's online views as the scene holds them, on GameScene's "main" stack: RankButton and a LevelPage
// on the menu, InputNameDialog, RankPanel and DailyMenu, and the row prefabs they load.
using System;
using System.Collections.Generic;
using System.Linq;
using SelleNix.Effects;
using SelleNix.UI;
using UDesign;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds a fresh game scene for each test, then adds the online views and row prefabs, filling
/// their private fields through Set.
/// </summary>
public abstract class OnlineScene : NetTest
{
    protected readonly GameScene.Main s;
    protected readonly UIStack stack;
    /// <summary>
    /// The list objects are what Rows reads; challenge is the DailyMenu button whose label the
    /// tests check.
    /// </summary>
    protected readonly GameObject rankList, dailyList, challenge;
    protected readonly InputNameDialog nameDialog;
    protected readonly DailyMenu daily;

    protected OnlineScene()
    {
        s = GameScene.Build();
        stack = s.stack;
        // The first DailyMenu open in each test then fetches the rank instead of showing a cached
        // one.
        DailyData.MarkRankDirty();
        // Tests open the rank through this RankButton's OpenRank.
        s.menu.AddComponent<RankButton>();
        var page = Hidden(UI("LevelPage", s.menu.transform));
        // Set returns the object it filled, so the page is activated only after its Leaderboard
        // button is assigned.
        Set(page.AddComponent<LevelPage>(), "_leaderboardButton", Btn("Leaderboard", page.transform)).gameObject.SetActive(true);

        nameDialog = View("InputNameDialog", typeof(Image), typeof(InputNameDialog)).GetComponent<InputNameDialog>();
        nameDialog.dialog = UI("Dialog", nameDialog.transform);
        nameDialog.input = UI("Input", nameDialog.dialog.transform, typeof(InputField)).GetComponent<InputField>();
        nameDialog.okButton = Btn("OK", nameDialog.dialog.transform);

        // The RankPanel view gets content, a loading indicator, a title and a pooled list whose
        // ScrollRect doubles as the panel's scroll.
        var rank = View("RankPanel", typeof(RankScene)).GetComponent<RankScene>();
        rank.content = UI("Content", rank.transform);
        rank.loading = UI("Loading", rank.transform, typeof(NetworkLoading)).GetComponent<NetworkLoading>();
        Set(rank, "_title", UI("Title", rank.transform));
        rankList = List(rank.content.transform, typeof(CommonPoolList));
        Set(rank, "_poolList", rankList.GetComponent<CommonPoolList>());
        rank.scroll = rankList.GetComponent<ScrollRect>();
        // The row is registered under its asset path, so loading the RankItem prefab yields this
        // row with its three texts.
        Prefab("RankItem", typeof(RankItem), "_number", "_playerName", "_score");

        daily = View("DailyMenu", typeof(DailyMenu)).GetComponent<DailyMenu>();
        var t = daily.transform;
        dailyList = List(t, typeof(FastListViewPool));
        daily.listview = dailyList.GetComponent<FastListViewPool>();
        daily.root = t;
        daily.loadingIcon = UI("Loading", t, typeof(NetworkLoading)).GetComponent<NetworkLoading>();
        daily.reward = UI("Reward", t);
        daily.goldBox = UI("GoldBox", t);
        daily.backButton = UI("Back", t);
        // The same button object is the menu's challenge button and the test's handle.
        daily.challengeButton = challenge = Btn("Challenge", t).gameObject;
        // This child Text is the label that DailyTests' Button() reads.
        Label("Text", challenge.transform);
        // The Actor's private action list gets one entry for each of the three ids, with an empty
        // calls group and empty event list.
        var actions = (List<Actor.ActionEntry>)Get(challenge.AddComponent<Actor>(), "_actions");
        foreach (var id in new[] { "unlock", "reward", "challenged" })
        {
            var e = Set(Set(new Actor.ActionEntry(), "_actionID", id), "_persistentCalls", new FunctionGroupPersistent());
            actions.Add(Set(e, "_events", new List<Actor.ActionEvent>()));
        }
        Set(daily, "_rewardText", Label("RewardText", t));
        Set(daily, "_dayIndex", Label("DayIndex", t));
        // The own row is built like a list row but parented under the menu after the list, which
        // DailyTests' Self relies on.
        var self = Row("Self", typeof(DailyRankItem), "_rank", "_name", "_passTime");
        self.transform.SetParent(t, false);
        Set(daily, "_selfRankItem", self.GetComponent<DailyRankItem>());
        daily.goldFlyEff = UI("GoldFly", t, typeof(ParticleFlyEffect)).GetComponent<ParticleFlyEffect>();
        // The coin particle starts hidden under the gold fly effect.
        Set(daily.goldFlyEff, "_particle", Hidden(UI("Coin", daily.goldFlyEff.transform, typeof(Image))));
        Prefab("DailyRankItem", typeof(DailyRankItem), "_rank", "_name", "_passTime");
    }

    /// <summary>
    /// Returns the same object so a call can wrap creation.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    static Text Label(string name, Transform parent) { return UI(name, parent, typeof(Text)).GetComponent<Text>(); }
    static Button Btn(string name, Transform parent) { return UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(); }

    // Views join the running stack inactive, as it keeps the views it does not show.
    GameObject View(string name, params Type[] components)
    {
        var go = Hidden(UI(name, stack.transform));
        foreach (var c in new[] { typeof(UIView) }.Concat(components)) go.AddComponent(c);
        return go;
    }

    /// <summary>
    /// A null parent makes the row a root object; each named field gets a Text child of the same
    /// name.
    /// </summary>
    static GameObject Row(string name, Type type, params string[] texts)
    {
        var row = UI(name, null, typeof(Image), type);
        foreach (var f in texts) Set(row.GetComponent(type), f, Label(f, row.transform));
        return row;
    }

    static void Prefab(string name, Type type, params string[] texts)
    {
        var row = Row(name, type, texts);
        // The prefab stays inactive, so only its copies run.
        row.SetActive(false);
        Resources.Register("Assets/Prefabs/" + name + ".prefab", row);
    }

    // A 650-high list; there is no layout pass, so the content gets the height its fitter would give it.
    static GameObject List(Transform parent, Type pool)
    {
        var go = UI("List", parent);
        // The list stays inactive while its components are added, and then wakes with all of them
        // in place.
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(600, 650);
        var content = (RectTransform)UI("Content", go.transform).transform;
        // The content is anchored to the top edge and stretched across, so rows grow downward from
        // the top.
        content.anchorMin = new Vector2(0, 1); content.anchorMax = Vector2.one; content.pivot = new Vector2(0.5f, 1);
        content.sizeDelta = new Vector2(0, 650);
        go.AddComponent<ScrollRect>().content = content;
        go.AddComponent<FastListView>();
        go.AddComponent(pool);
        go.SetActive(true);
        return go;
    }

    /// <summary>The texts of each row a list shows, top first.</summary>
    protected static string[][] Rows(GameObject list)
    {
        // Rows the pool has hidden are skipped; each row's texts come in child order.
        return list.GetComponent<FastListView>().itemContainer.Cast<Transform>().Where(r => r.gameObject.activeSelf)
            .Select(r => r.GetComponentsInChildren<Text>().Select(x => x.text).ToArray()).ToArray();
    }

    /// <summary>
    /// The name of the view on top of the stack.
    /// </summary>
    protected string current { get { return stack.currentView.name; } }

    /// <summary>The message DialogMessage shows, once it is on top; OK taps it away.</summary>
    protected string Message()
    {
        Assert.True(Wait(() => current == "DialogMessage"), "no message over " + current);
        // One frame lets the dialog set its text before OK is tapped; the text is still readable
        // after dismissal.
        Frames(1);
        Click(s.ok.gameObject);
        return s.messageText.text;
    }
}
