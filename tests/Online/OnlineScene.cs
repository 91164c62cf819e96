// The Main scene's online views as the scene holds them: the "main" stack with the menu (RankButton, LevelPage),
// DialogMessage, NetworkLoading, InputNameDialog, RankPanel and DailyMenu, and the row prefabs they load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SelleNix.Effects;
using SelleNix.UI;
using UDesign;
using ULocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class OnlineScene : NetTest
{
    protected readonly UIStack stack;
    protected readonly GameObject menu, rankList, dailyList, challenge;
    protected readonly InputNameDialog nameDialog;
    protected readonly DailyMenu daily;
    readonly Text message;
    readonly Button messageOk;

    protected OnlineScene()
    {
        const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(UserData).GetField("_storagePath", S).SetValue(null, persistentPath);
        typeof(DailyData).GetField("_payload", S).SetValue(null, null);
        typeof(DailyData).GetField("_playingStatus", S).SetValue(null, null);
        DailyData.MarkRankDirty();
        UserData.isDailyMode = false;
        if (!Localize.ExistModule("default"))
            Localize.Load("default", "csv", "English", new string[0], p => Resources.Load<TextAsset>("StringRes/" + Path.GetFileNameWithoutExtension(p)), null);

        var root = UI("main");
        root.SetActive(false);
        stack = Set(root.AddComponent<UIStack>(), "_defaultView", "MenuPanel");
        menu = View("MenuPanel", typeof(RankButton), typeof(LevelPage));
        Set(menu.GetComponent<LevelPage>(), "_leaderboardButton", Btn("Leaderboard", menu.transform));

        var dialog = View("DialogMessage", typeof(DialogMessage)).GetComponent<DialogMessage>();
        var box = UI("Root", dialog.transform);
        Set(dialog, "_root", box);
        Set(dialog, "_text", message = Label("Text", box.transform));
        Set(dialog, "_ok", messageOk = Btn("OK", box.transform));
        Set(dialog, "_no", Btn("No", box.transform));
        View("NetworkLoading", typeof(NetworkLoading));

        nameDialog = View("InputNameDialog", typeof(Image), typeof(InputNameDialog)).GetComponent<InputNameDialog>();
        nameDialog.dialog = UI("Dialog", nameDialog.transform);
        nameDialog.input = UI("Input", nameDialog.dialog.transform, typeof(InputField)).GetComponent<InputField>();
        nameDialog.okButton = Btn("OK", nameDialog.dialog.transform);

        var rank = View("RankPanel", typeof(RankScene)).GetComponent<RankScene>();
        rank.content = UI("Content", rank.transform);
        rank.loading = UI("Loading", rank.transform, typeof(NetworkLoading)).GetComponent<NetworkLoading>();
        Set(rank, "_title", UI("Title", rank.transform));
        rankList = List(rank.content.transform, typeof(CommonPoolList));
        Set(rank, "_poolList", rankList.GetComponent<CommonPoolList>());
        rank.scroll = rankList.GetComponent<ScrollRect>();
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
        daily.challengeButton = challenge = Btn("Challenge", t).gameObject;
        Label("Text", challenge.transform);
        var actions = (List<Actor.ActionEntry>)Get(challenge.AddComponent<Actor>(), "_actions");
        foreach (var id in new[] { "unlock", "reward", "challenged" })
        {
            var e = Set(Set(new Actor.ActionEntry(), "_actionID", id), "_persistentCalls", new FunctionGroupPersistent());
            actions.Add(Set(e, "_events", new List<Actor.ActionEvent>()));
        }
        Set(daily, "_rewardText", Label("RewardText", t));
        Set(daily, "_dayIndex", Label("DayIndex", t));
        var self = Row("Self", typeof(DailyRankItem), "_rank", "_name", "_passTime");
        self.transform.SetParent(t, false);
        Set(daily, "_selfRankItem", self.GetComponent<DailyRankItem>());
        daily.goldFlyEff = UI("GoldFly", t, typeof(ParticleFlyEffect)).GetComponent<ParticleFlyEffect>();
        var coin = UI("Coin", daily.goldFlyEff.transform, typeof(Image));
        coin.SetActive(false);
        Set(daily.goldFlyEff, "_particle", coin);
        Prefab("DailyRankItem", typeof(DailyRankItem), "_rank", "_name", "_passTime");

        root.SetActive(true);
        Frames(1);
    }

    protected static Text Label(string name, Transform parent) { return UI(name, parent, typeof(Text)).GetComponent<Text>(); }
    static Button Btn(string name, Transform parent) { return UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(); }
    GameObject View(string name, params Type[] components) { return UI(name, stack.transform, new[] { typeof(UIView) }.Concat(components).ToArray()); }

    static GameObject Row(string name, Type type, params string[] texts)
    {
        var row = UI(name, null, typeof(Image), type);
        foreach (var f in texts) Set(row.GetComponent(type), f, Label(f, row.transform));
        return row;
    }

    static void Prefab(string name, Type type, params string[] texts)
    {
        var row = Row(name, type, texts);
        row.SetActive(false);
        Resources.Register("Assets/Prefabs/" + name + ".prefab", row);
    }

    // A 650-high list; there is no layout pass, so the content gets the height its fitter would give it.
    static GameObject List(Transform parent, Type pool)
    {
        var go = UI("List", parent);
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(600, 650);
        var content = (RectTransform)UI("Content", go.transform).transform;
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
        return list.GetComponent<FastListView>().itemContainer.Cast<Transform>().Where(r => r.gameObject.activeSelf)
            .Select(r => r.GetComponentsInChildren<Text>().Select(x => x.text).ToArray()).ToArray();
    }

    protected string current { get { return stack.currentView.name; } }

    /// <summary>The message DialogMessage shows, once it is on top; OK taps it away.</summary>
    protected string Message(bool ok = true)
    {
        Assert.True(Wait(() => current == "DialogMessage"), "no message over " + current);
        var text = message.text;
        Frames(1);
        if (ok) Click(messageOk.gameObject);
        return text;
    }
}
