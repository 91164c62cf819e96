/*
 * Scenario tests for the game's front-end screens. Each test assembles views with RestScene's
 * helpers, adds the component under test and sets its private fields by reflection. It then drives
 * the scene with clicks, key presses and advanced frames or seconds. Assertions read UI text,
 * sprites and transforms, static state in UserData, GameController and Navigation, and the calls
 * recorded on the ad, analytics, audio and webview objects. Most tests end by checking that the
 * shared errors list is empty, so a logged error fails them even when every other assertion holds.
 */
using System;
using System.Linq;
using SelleNix.Effects;
using SelleNix.UI;
using SelleNix.Webview;
using ULocalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class RestTests : RestScene
{
    [Fact]
    public void GoldViewFollowsTheGoldAndTheOnlineBoxPaysFiftyEveryHalfHour()
    {
        // Every component below is added and wired before Run(stack) starts the scene.
        var stack = MainScene("MenuPanel");
        var menu = View(stack, "MenuPanel").transform;
        var goldView = Add<MineGoldView>("MineGold", menu);
        var gold = Label("Value", goldView.transform);
        // The private _value label is set by reflection, and its transform is used again below as
        // the coins' flight target.
        Set(goldView, "_value", gold);
        var box = Add<OnlineRewardBox>("OnlineReward", menu);
        var image = Add<Image>("Box", box.transform, typeof(Button));
        var fly = Add<ParticleFlyEffect>("GoldFly", menu);
        Set(fly, "_particle", Prefab("Coin"));
        // Wires the box's private fields: one sprite per state, its image and text, the gold label
        // as the coins' target, and the fly effect.
        foreach (var (f, v) in new (string, object)[] { ("_normal", Sprite("normal")), ("_ready", Sprite("ready")), ("_running", Sprite("running")),
            ("_box", image), ("_text", Label("Text", box.transform)), ("_goldTarget", gold.transform), ("goldFlyEff", fly) }) Set(box, f, v);
        Run(stack);
        var text = (Text)Get(box, "_text");
        // At start the label reads 100 gold and the box is ready to collect.
        Assert.Equal(("100", "Collect", "ready"), (gold.text, text.text, image.sprite.name));

        // Collecting adds 50 at once (100 to 150), but the label stays at 100 while eight coin
        // particles fly. It shows 150 only after they land about two seconds later, and by then
        // the particles are gone.
        Click(image.gameObject);
        Assert.Equal(150, UserData.gold);
        Assert.Equal("100", gold.text);
        Assert.Equal(8, fly.transform.childCount);
        Seconds(2.1f);
        Assert.Equal("150", gold.text);
        Assert.Equal(0, fly.transform.childCount);
        Assert.Equal("normal", image.sprite.name);
        // After collecting, the box counts down half an hour. 1800 s less the 2.1 s already waited
        // leaves about 1797.9, shown as 29:58 or 29:59. A click during the countdown pays nothing.
        Assert.InRange(OnlineRewardBox.remainSeconds, 1790, 1800);
        Assert.Matches("^29:5[89]$", text.text);
        Click(image.gameObject);
        Assert.Equal(150, UserData.gold);

        // Half an hour on: the stored reward time is passed.
        PlayerPrefs.SetString("online_reward_time", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
        // One second on, the box picks up the backdated time and turns ready again.
        Seconds(1);
        Assert.Equal(("Collect", "ready"), (text.text, image.sprite.name));
        // Setting gold directly updates the label with no fly effect. The next collection again
        // adds exactly 50 (10 to 60) and restarts the countdown.
        UserData.gold = 10;
        Assert.Equal("10", gold.text);
        Click(image.gameObject);
        Assert.Equal(60, UserData.gold);
        Assert.InRange(OnlineRewardBox.remainSeconds, 1790, 1800);
        Assert.Empty(errors);
    }

    /// <summary>
    /// The Localize module tables are emptied by reflection, so starting the scene has to load the
    /// "default" module again.
    /// </summary>
    [Fact]
    public void ApplicationViewLoadsTheDefaultStringsAndFitsTheCanvas()
    {
        ((System.Collections.IDictionary)Static(typeof(Localize), "_modules").GetValue(null)).Clear();
        ((System.Collections.IList)Static(typeof(Localize), "_moduleNames").GetValue(null)).Clear();
        // Even with a Japanese system language, the strings asserted below are the English ones
        // ("Medium", "Day 3").
        Application.systemLanguage = SystemLanguage.Japanese;
        // On the tall 1080x2340 screen the CanvasScaler matches width (0). A second scene on the
        // wider 1440x1920 screen matches height (1); that value is read from the last CanvasScaler
        // found.
        Screen.width = 1080;
        Screen.height = 2340;
        var stack = MainScene("MenuPanel");
        Run(stack);
        Assert.Equal(0, stack.GetComponentInParent<CanvasScaler>().matchWidthOrHeight);
        Assert.True(Localize.ExistModule("default"));
        Assert.Equal("Medium", StringConfig.GetString("level2"));
        Assert.Equal("Day 3", Localize.GetValue("dayIndex", 3));
        // After start, the rate prompt is not set to appear at launch.
        Assert.False(iRateAndroid.promptAtLaunch);

        Screen.width = 1440;
        Screen.height = 1920;
        Run(MainScene("MenuPanel"));
        Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<CanvasScaler>().Last().matchWidthOrHeight);
        Assert.Empty(errors);
    }

    [Fact]
    public void BackKeyPopsTheMainStackAndQuitsOnTheMenuOrAnEmptyStack()
    {
        // With ADController initialized, starting the scene counts one play and shows the banner,
        // which Wait polls for.
        ADController.Initialize();
        var stack = MainScene("MenuPanel", "LevelPanel", "DialogMessage");
        int quits = 0;
        Application.quitting += () => quits++;
        Run(stack);
        Assert.Equal(1, UserData.playCount);
        Assert.True(Wait(() => UnityAdsStandIn.bannerShowing == "banner"));

        // LevelPanel is pushed normally and the dialog additively over it, giving MenuPanel,
        // LevelPanel, DialogMessage.
        stack.PushView("LevelPanel");
        stack.PushView("DialogMessage", PushMode.Additive);
        // Each Escape pops one view: first the dialog, then LevelPanel. On MenuPanel, Escape quits
        // instead of popping, which the quitting handler counts.
        Input.Press(KeyCode.Escape);
        Frames(1);
        Assert.Equal("LevelPanel", stack.currentView.name);
        Input.Press(KeyCode.Escape);
        Frames(1);
        Assert.Equal(("MenuPanel", 0), (stack.currentView.name, quits));
        Input.Press(KeyCode.Escape);
        Frames(1);
        Assert.Equal(("MenuPanel", 1), (stack.currentView.name, quits));
        // Once the menu is popped as well, Escape still quits. After the stack's GameObject is
        // destroyed, Escape no longer quits, so quits stays at 2.
        stack.PopView();
        Input.Press(KeyCode.Escape);
        Frames(2);
        Assert.Equal(2, quits);
        UnityEngine.Object.Destroy(stack.gameObject);
        Frames(1);
        Input.Press(KeyCode.Escape);
        Frames(2);
        Assert.Equal(2, quits);
        Assert.Empty(errors);
    }

    [Fact]
    public void MoreGamesOpenTheWebviewOnTheirUrlAndClosingPops()
    {
        ADController.Initialize();
        var stack = MainScene("MenuPanel", "MoreGames", "MoreApps");
        var menu = View(stack, "MenuPanel").transform;
        // MoreGames is handed the ApplicationView found on the stack's parent.
        View(stack, "MoreGames").AddComponent<MoreGames>().appView = stack.transform.parent.GetComponent<ApplicationView>();
        int closes = 0;
        // MoreApps counts each call of its onClose.
        View(stack, "MoreApps").AddComponent<MoreGamesView>().onClose.AddListener(() => closes++);
        var button = Add<MoreGameButton>("MoreGameButton", menu, typeof(Image), typeof(Button));
        Run(stack);
        Assert.True(Wait(() => UnityAdsStandIn.bannerShowing == "banner"));

        // The click opens a webview whose query carries the language, channel, package and a
        // fromUnity flag, titled over two lines. The banner is hidden while it is open.
        Click(button.gameObject);
        var web = UnityEngine.Object.FindObjectOfType<UWebview>();
        Assert.Equal("http://dev.example:7000/moreapps/?language=English&channel=googleplay&fromUnity=true&package=com.example.sudoku", web.url);
        Assert.Equal("More\nGames", web.title);
        Assert.Null(UnityAdsStandIn.bannerShowing);
        // A frame later the page has been sent one script asking it to call back with its user
        // agent.
        Frames(1);
        Assert.Equal(new[] { "Unity.call('ua=' + navigator.userAgent)" }, web.raw.evaluated);
        // Incoming messages are URL-decoded and opened as links. about:blank is not opened, and
        // "close" deactivates the webview.
        web.ReceiveWebMessage("market%3A%2F%2Fdetails%3Fid%3Dcom.example.other");
        web.ReceiveWebMessage("https%3A%2F%2Fgames.example%2Fa");
        web.ReceiveWebMessage("about:blank");
        Assert.Equal(new[] { "market://details?id=com.example.other", "https://games.example/a" }, Application.openedUrls);
        web.ReceiveWebMessage("close");
        Assert.False(web.gameObject.activeSelf);
        // Close pops back to MenuPanel and the banner is shown again.
        web.Close();
        Assert.Equal("MenuPanel", stack.currentView.name);
        Assert.True(Wait(() => UnityAdsStandIn.bannerShowing == "banner"));

        // Pushing MoreApps creates a second webview, found by excluding the first one.
        stack.PushView("MoreApps", PushMode.Additive);
        var apps = UnityEngine.Object.FindObjectsOfType<UWebview>().Single(w => w != web);
        Assert.StartsWith("http://moreapps.example:7000/moreapps/?language=English&channel=googleplay", apps.url);
        // While MoreGames is on top, closing the MoreApps webview fires onClose but leaves
        // MoreGames current. Once MoreGames is popped, Close pops MoreApps back to MenuPanel and
        // hides the webview.
        stack.PushView("MoreGames", PushMode.Additive);
        apps.Close();
        Assert.Equal(("MoreGames", 1), (stack.currentView.name, closes));
        stack.PopView();
        apps.Close();
        Assert.Equal(("MenuPanel", 2), (stack.currentView.name, closes));
        Assert.False(apps.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void UmengGetsTheLoggedErrorsAndSignInRefuses()
    {
        // ApplicationView's private static Initialize is invoked by reflection rather than through
        // a scene.
        typeof(ApplicationView).GetMethod("Initialize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        Assert.Equal(("YOUR_UMENG_APP_KEY", "googleplay"), (Umeng.Analytics.appKey, Umeng.Analytics.channelId));
        // Only the error and the exception become "Error" events; the warning sends nothing. The
        // error's text becomes the reason; the exception's reason contains its message and the
        // event also gets a stack entry. MakeReq then adds its own event.
        Debug.LogWarning("slow");
        Debug.LogError("broken");
        Debug.LogException(new InvalidOperationException("thrown"));
        GAnalytics.MakeReq();
        Assert.Equal(new[] { "Error", "Error", "MakeReq" }, Umeng.Analytics.events.Select(e => e.Key));
        Assert.Equal("broken", Umeng.Analytics.events[0].Value["reason"]);
        Assert.Contains("thrown", Umeng.Analytics.events[1].Value["reason"]);
        Assert.True(Umeng.Analytics.events[1].Value.ContainsKey("stack"));
        // Purchases and video plays go to UnityEngine.Analytics instead, and the purchase is
        // recorded as "unlock_all 1.99 USD".
        GAnalytics.IAP("unlock_all", 1.99m);
        GAnalytics.PlayVideo();
        Assert.Equal(new[] { "Transaction", "PlayVideo" }, UnityEngine.Analytics.Analytics.events.Select(e => e.Key));
        Assert.Equal("unlock_all 1.99 USD", UnityEngine.Analytics.Analytics.events[0].Value);

        var stack = MainScene("MenuPanel");
        var login = Add<LoginButton>("Login", View(stack, "MenuPanel").transform);
        login.text = Label("Text", login.transform);
        Run(stack);
        Assert.Equal("Log in", login.text.text);
        var done = new System.Collections.Generic.List<bool>();
        int boards = Social.leaderboardShows;
        // Sign-in is refused: after a frame the score post reports false through its callback.
        // Neither call opens the leaderboard, whose show count stays where it was.
        SocialExt.AuthenticatePostScore(120, "TotalPass", true, done.Add);
        SocialExt.AuthenticateToLeaderboard();
        Frames(1);
        Assert.Equal(new[] { false }, done);
        Assert.Equal(boards, Social.leaderboardShows);
    }

    [Fact]
    public void SoundButtonSilencesTheGameAndTheSettingSwitchesCellBackgrounds()
    {
        // The settings panel is built inactive and activated only after all its fields are wired.
        var game = GameScene.Build();
        var panel = UI("Settings", game.menu.transform);
        panel.SetActive(false);
        var sound = Add<SoundButton>("Sound", panel.transform, typeof(Image));
        (sound.normal, sound.disable) = (Sprite("on"), Sprite("off"));
        var setting = Add<SettingView>("Setting", panel.transform);
        var toggle = Add<Toggle>("CellBG", setting.transform);
        var image = Add<Image>("Preview", setting.transform);
        Set(setting, "_cellBGToggle", toggle); Set(setting, "_cellBGImage", image); Set(setting, "_cellBGSprites", new[] { Sprite("colored"), Sprite("plain") });
        panel.SetActive(true);
        Frames(1);
        // Sound starts enabled with the "on" sprite. The cell-background toggle starts on, with
        // the first preview sprite.
        Assert.Equal(("on", true, "colored"), (sound.GetComponent<Image>().sprite.name, toggle.isOn, image.sprite.name));

        // Muted, the button shows "off" and Play records nothing. After unmuting, gem-0 is
        // recorded ahead of coin_get, so it is played by the unmuting click. The unknown clip adds
        // nothing.
        Click(sound.gameObject);
        Assert.Equal("off", sound.GetComponent<Image>().sprite.name);
        AudioController.Play("coin_get");
        Assert.Empty(AudioController.source.played);
        Click(sound.gameObject);
        AudioController.Play("coin_get");
        AudioController.Play("no_such_clip");
        Assert.Equal(new[] { "gem-0", "coin_get" }, AudioController.source.played.Select(c => c.name));

        // With backgrounds on, a given (default-shown) cell is tinted (1, 248/255, 225/255).
        GameController.StartLevel(0);
        game.stack.PushView("GamePanel");
        var given = GameController.map.cells.First(c => c.isDefaultShow);
        var blank = GameController.map.cells.First(c => !c.isDefaultShow);
        Assert.Equal(new Color(1, 248 / 255f, 225 / 255f), game.Cell(given.row, given.col).GetComponent<Image>().color);
        // The game panel is popped before toggling, and the level is started and pushed again.
        // Afterwards a given cell is fully transparent and a blank cell is plain white.
        game.stack.PopView();
        Click(toggle.gameObject);
        Assert.Equal((false, "plain"), (GameSetting.enableCellBackground, image.sprite.name));
        GameController.StartLevel(0);
        game.stack.PushView("GamePanel");
        Assert.Equal(new Color(1, 1, 1, 0), game.Cell(given.row, given.col).GetComponent<Image>().color);
        Assert.Equal(Color.white, game.Cell(blank.row, blank.col).GetComponent<Image>().color);
        Assert.Empty(errors);
    }

    [Fact]
    public void ShareTakesAScreenshotIntoTheShareDialogAndCancelHidesIt()
    {
        var game = GameScene.Build();
        // The dialog root has no parent, is sized 720x1280 and stays inactive until its fields are
        // set.
        var share = UI("ShareDialog", null, typeof(Image));
        share.SetActive(false);
        ((RectTransform)share.transform).sizeDelta = new Vector2(720, 1280);
        var dialog = share.AddComponent<ShareDialog>();
        dialog.dialog = UI("Dialog", share.transform);
        dialog.uiImage = Add<RawImage>("Image", dialog.dialog.transform);
        dialog.shareButton = Add<Button>("Share", dialog.dialog.transform, typeof(Image));
        dialog.cancelButton = Add<Button>("Cancel", dialog.dialog.transform, typeof(Image));
        // Activating it hides it again at once, so it starts hidden.
        share.SetActive(true);
        Assert.False(share.activeSelf);
        GameController.StartLevel(0);
        game.stack.PushView("GamePanel");
        // The game panel's share button is hidden here, so its onClick is invoked directly.
        Assert.False(game.game.shareButton.gameObject.activeSelf);

        game.game.shareButton.onClick.Invoke();
        Frames(1);
        Assert.True(share.activeSelf);
        // The screenshot matches the 720x1280 root, and the preview is sized to 576x1024, which is
        // 0.8 of it.
        var shot = (Texture2D)dialog.uiImage.texture;
        Assert.Equal((720, 1280), (shot.width, shot.height));
        Assert.Equal(new Vector2(576, 1024), dialog.uiImage.rectTransform.sizeDelta);
        // After 1.1 s of show animation the dialog is at full scale over a backdrop at alpha 0.7.
        Seconds(1.1f);
        Assert.Equal(Vector3.one, dialog.dialog.transform.localScale);
        Assert.Equal(0.7f, share.GetComponent<Image>().color.a, 3);
        // Cancel hides the dialog and re-enables the back key. Sharing again produces a new
        // texture, not the first one.
        Click(dialog.cancelButton.gameObject);
        Assert.False(share.activeSelf);
        Assert.True(ApplicationView.enableKeyback);
        game.game.shareButton.onClick.Invoke();
        Frames(1);
        Assert.True(share.activeSelf && dialog.uiImage.texture != shot);
        Assert.Empty(errors);
    }

    [Fact]
    public void NavigationStacksScenesAndDialogsShowThroughTheManager()
    {
        // The log is static, so it is cleared before this test fills it.
        SceneLog.log.Clear();
        var changes = new System.Collections.Generic.List<string>();
        // An empty stack appears as an empty name, as in ">menu" now and "menu>" at the end.
        Navigation.onSceneChanged += (from, to) => changes.Add(from + ">" + to);
        foreach (var name in new[] { "menu", "list", "game" }) Navigation.Register(name, Add<SceneLog>(name, null));
        Navigation.Push("menu");
        Navigation.Push("list");
        // LevelList.OnClick(null) pushes "game" on top of "list".
        Add<LevelList>("LevelList", null).OnClick(null);
        Assert.Equal("game", Navigation.Peek());
        Assert.Equal(new[] { ">menu", "menu>list", "list>game" }, changes);

        // Load returns null while no UnlockAllDialog exists. Once one is built and has hidden
        // itself on activation, Load finds it.
        Assert.Null(DialogManager.Load<UnlockAllDialog>());
        var unlock = UI("UnlockAllDialog", null, typeof(Image));
        unlock.SetActive(false);
        var dialog = unlock.AddComponent<UnlockAllDialog>();
        dialog.dialog = UI("Dialog", unlock.transform);
        unlock.SetActive(true);
        Assert.False(unlock.activeSelf);
        DialogManager.Load<UnlockAllDialog>().Show();
        // Showing the dialog disables the back key. After the 1.1 s animation it is at full scale
        // over a backdrop at alpha 0.5.
        Assert.True(unlock.activeSelf && !ApplicationView.enableKeyback);
        Seconds(1.1f);
        Assert.Equal(Vector3.one, dialog.dialog.transform.localScale);
        Assert.Equal(0.5f, unlock.GetComponent<Image>().color.a, 3);
        // OnToMenu hides the dialog, re-enables the back key and pops back to "menu" one scene at
        // a time, so "list" is shown and hidden again on the way. The map's hard level then equals
        // UserData.currentHardLevel.
        dialog.OnToMenu();
        Assert.True(!unlock.activeSelf && ApplicationView.enableKeyback);
        Assert.Equal("menu", Navigation.Peek());
        Assert.Equal(UserData.currentHardLevel, GameController.map.hard);
        Assert.Equal(new[] { "menu show >menu", "menu hide menu>list", "list show menu>list", "list hide list>game", "game show list>game",
            "game hide game>list", "list show game>list", "list hide list>menu", "menu show list>menu" }, SceneLog.log);
        // After HideAll, popping the last scene asks the application to quit and leaves Peek
        // returning null.
        Navigation.HideAll();
        Navigation.Pop();
        Assert.True(Application.quitRequested);
        Assert.Null(Navigation.Peek());
        Assert.Equal("menu>", changes.Last());
        Assert.Empty(errors);
    }

    [Fact]
    public void LevelPanelPagesThroughTheHardLevelsAndItsButtonsOpenTheirPanels()
    {
        var stack = MainScene("MenuPanel", "LevelPanel", "SubLevelPanel", "RankPanel", "InputNameDialog");
        var panel = LevelPanel(View(stack, "LevelPanel"));
        // Hard level 2 with three sub-levels unlocked makes page 2 read "3/3", with the "rank"
        // icon and a full rank bar.
        UserData.currentHardLevel = 2;
        UserData.SetUnlockSubLevel(2, 3);
        Run(stack);
        stack.PushView("LevelPanel");
        var pages = panel.content.GetComponentsInChildren<LevelPage>();
        var points = panel.GetComponentsInChildren<PagePoint>();
        // There is one page and one page point per hard level, five of each.
        Assert.Equal((5, 5), (pages.Length, points.Length));
        Assert.Equal(new[] { "Beginner", "Easy", "Medium", "Hard", "Expert" }, pages.Select(p => p.title.GetComponentInChildren<Text>().text));
        Assert.Equal(("3/3", "rank", 1f), (pages[2].entry.percent.text, pages[2].icon.sprite.name, pages[2].entry.rankGold.fillAmount));
        Assert.Equal("grey white", points[1].image.sprite.name + " " + points[2].image.sprite.name);
        // The scroll starts on page 2 of pages 0 to 4, so its normalized position is 2/4 = 0.5 and
        // point 2 is the white one.
        Assert.Equal(0.5f, panel.GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
        Seconds(0.6f);
        Assert.Equal(Vector3.one, pages[2].transform.GetChild(0).localScale);

        // A drag ending at 0.6, just past page 2's 0.5, settles on page 3 within 0.4 s, and only
        // point 3 is white.
        panel.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.6f;
        UnityEngine.EventSystems.ExecuteEvents.Execute(panel.gameObject, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
        Seconds(0.4f);
        Assert.Equal(new[] { "grey", "grey", "grey", "white", "grey" }, points.Select(p => p.image.sprite.name));

        // With no player name, page 3's button opens InputNameDialog set to go on to RankPanel.
        // Once a name is set, page 4 opens RankPanel directly. Each click also makes that page's
        // level current.
        Click(pages[3].GetComponentInChildren<Button>().gameObject);
        Assert.Equal(("InputNameDialog", "RankPanel", 3), (stack.currentView.name, InputNameDialog.directUIView, UserData.currentHardLevel));
        stack.PopView();
        UserData.playerName = "Ann";
        Click(pages[4].GetComponentInChildren<Button>().gameObject);
        Assert.Equal(("RankPanel", 4), (stack.currentView.name, UserData.currentHardLevel));
        stack.PopView();
        // OnShowLeaderBoard on page 1 opens SubLevelPanel and makes level 1 current.
        pages[1].OnShowLeaderBoard();
        Assert.Equal(("SubLevelPanel", 1), (stack.currentView.name, UserData.currentHardLevel));
        Assert.Empty(errors);
    }

    [Fact]
    public void SubLevelPanelStartsTheTappedLevelAndNotALockedOne()
    {
        LevelPanel panel = null;
        SubLevelPanel sub = null;
        // The level and sub-level panels are built inside Build's callback. The SubLevelItem
        // prefab holds a number, three stars and a lock image.
        var s = GameScene.Build(root =>
        {
            panel = LevelPanel(UI("LevelPanel", root.transform, typeof(UIView)));
            sub = UI("SubLevelPanel", root.transform, typeof(UIView)).AddComponent<SubLevelPanel>();
            sub.content = UI("Content", sub.transform).transform;
            var item = Prefab("SubLevelItem").AddComponent<SubLevelItem>();
            item.gameObject.AddComponent<Image>();
            item.gameObject.AddComponent<Button>();
            item.number = Label("Number", item.transform);
            var stars = new GameObject[3];
            for (int i = 0; i < 3; i++) stars[i] = UI("Star" + i, item.transform, typeof(Image));
            item.stars = Set(UI("Stars", item.transform).AddComponent<StarGroup>(), "_filledStars", stars);
            item.lockImage = UI("Lock", item.transform, typeof(Image));
            sub.PrefabSubLevelItem = item.gameObject;
        });
        // Level 1 is unlocked up to sub-level 1, and sub-level 0 is given 2 stars.
        UserData.SetUnlockSubLevel(1, 1);
        UserData.SetStarCount(1, 0, 2);
        s.stack.PushView("LevelPanel");
        var page = panel.content.GetComponentsInChildren<LevelPage>()[1];
        // The page's entry gets a button that calls OnShowLeaderBoard, which opens the sub-level
        // panel.
        page.entry.gameObject.AddComponent<Button>().onClick.AddListener(page.OnShowLeaderBoard);
        Click(page.entry.gameObject);
        var items = sub.content.GetComponentsInChildren<SubLevelItem>();
        // Three items are numbered from 1. The first shows two of its three stars, and only the
        // third is locked.
        Assert.Equal(new[] { "1", "2", "3" }, items.Select(i => i.number.text));
        Assert.Equal(new[] { true, true, false }, ((GameObject[])Get(items[0].stars, "_filledStars")).Select(g => g.activeSelf));
        Assert.Equal(new[] { false, false, true }, items.Select(i => i.lockImage.activeSelf));

        // Tapping the locked item starts nothing: the panel stays and no map is loaded. Tapping
        // item 2 (sub-level 1) shows GamePanel within a second, titled "Easy-2". A shown cell
        // there displays the number from the default data for level 1, sub-level 1.
        Click(items[2].gameObject);
        Assert.Equal(("SubLevelPanel", null), (s.stack.currentView.name, GameController.map));
        Click(items[1].gameObject);
        Seconds(1);
        var level = LevelDataLoader.LoadDefault(1, 1).cells.First(c => c.isShow);
        Assert.Equal(("GamePanel", "Easy-2"), (s.stack.currentView.name, s.game.level.text));
        Assert.Equal(level.number.ToString(), ((Text)Get(s.Cell(level.row, level.col), "_number")).text);
        Assert.Empty(errors);
    }

    [Fact]
    public void MenuAnimatesInAndItsButtonsLeadOn()
    {
        var stack = MainScene("MenuPanel", "LevelPanel", "DailyMenu", "InputNameDialog", "PageHelp");
        // MenuUI gets its title, gold views and one button per row, all wired before Run.
        var menu = View(stack, "MenuPanel").AddComponent<MenuUI>();
        menu.title = Label("Title", menu.transform);
        menu.title.gameObject.AddComponent<CanvasGroup>();
        menu.title.gameObject.AddComponent<Outline>();
        menu.goldBox = UI("GoldBox", menu.transform);
        menu.mineGold = UI("MineGold", menu.transform);
        menu.buttonGroup = UI("Buttons", menu.transform).transform;
        Button Row(string name) { return Add<Button>(name, UI(name + "Row", menu.buttonGroup).transform, typeof(Image)); }
        (menu.newButton, menu.dailyButton, menu.helpButton, menu.facebookButton, menu.rateButton, menu.exitButton) = (Row("New"), Row("Daily"), Row("Help"), Row("Facebook"), Row("Rate"), Row("Exit"));
        menu.newButton.onClick.AddListener(menu.OnGameStart);
        Run(stack);
        // On start the facebookButton row is hidden, the buttons sit 480 to the right and the
        // title is disabled. After 2.6 s the buttons are in place, the title is enabled at 1.2
        // scale and mineGold is at full scale.
        Assert.False(menu.facebookButton.transform.parent.gameObject.activeSelf);
        Assert.Equal((480f, false), (menu.newButton.transform.localPosition.x, menu.title.enabled));
        Seconds(2.6f);
        Assert.All(new[] { menu.newButton, menu.exitButton }, b => Assert.Equal(Vector3.zero, b.transform.localPosition));
        Assert.Equal((new Vector3(1.2f, 1.2f, 1), true, Vector3.one), (menu.title.transform.localScale, menu.title.enabled, menu.mineGold.transform.localScale));

        // New game clears daily mode and switches to LevelPanel between 1.2 and 1.4 s after the
        // click. By then the title has faded to 0 and the exit button has slid to -480. Popping
        // back restores the title's alpha.
        UserData.isDailyMode = true;
        Click(menu.newButton.gameObject);
        Seconds(1.2f);
        Assert.Equal("MenuPanel", stack.currentView.name);
        Seconds(0.2f);
        Assert.Equal(("LevelPanel", false, 0f), (stack.currentView.name, UserData.isDailyMode, menu.title.GetComponent<CanvasGroup>().alpha));
        Assert.Equal(-480f, menu.exitButton.transform.localPosition.x);
        stack.PopView();
        Assert.Equal(1f, menu.title.GetComponent<CanvasGroup>().alpha);
        // Without a player name, Daily goes through InputNameDialog with DailyMenu as the next
        // view. With a name it opens DailyMenu directly.
        Click(menu.dailyButton.gameObject);
        Assert.Equal(("InputNameDialog", "DailyMenu"), (stack.currentView.name, InputNameDialog.directUIView));
        stack.PopView();
        UserData.playerName = "Ann";
        Click(menu.dailyButton.gameObject);
        Assert.Equal("DailyMenu", stack.currentView.name);
        stack.PopView();
        Click(menu.helpButton.gameObject);
        Assert.Equal("PageHelp", stack.currentView.name);
        stack.PopView();
        // Rate opens the store link for the game's package, and Exit asks to quit.
        Click(menu.rateButton.gameObject);
        Click(menu.exitButton.gameObject);
        Assert.Equal(new[] { "market://details?id=com.example.sudoku" }, Application.openedUrls);
        Assert.True(Application.quitRequested);
        Assert.Empty(errors);
    }

}

/// <summary>
/// Appends "name show|hide from&gt;to" to a static list on each callback, which the navigation test
/// compares entry by entry.
/// </summary>
public class SceneLog : Navigation.IScene
{
    public static readonly System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
    public override void OnShow(Navigation.BundleData data) { log.Add(name + " show " + data.fromScene + ">" + data.toScene); }
    public override void OnHide(Navigation.BundleData data) { log.Add(name + " hide " + data.fromScene + ">" + data.toScene); }
}
