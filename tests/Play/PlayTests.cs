/*
 * Tests the single-player puzzle screen built by GameScene.Build: selecting cells, wrong and right
 * digits, notes, the timer, winning or losing through EndDialog, saving and resuming, snapshots,
 * buying or watching for the answer, help, pause and replays. Play sets the difficulty, starts a
 * sublevel, pushes GamePanel and lets one second pass, so the timer is already at 1. Win fills
 * every empty cell but one directly and enters the last one through the board and pad, which ends
 * the game. Gold starts at 100, as the asserts show: 130 after a 30-gold win and 80 after a
 * 20-gold snapshot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : AdsTest
{
    readonly GameScene.Main s;

    public PlayTests() { s = GameScene.Build(); }

    void Play(int hard, int sub)
    {
        UserData.currentHardLevel = hard;
        GameController.StartLevel(sub);
        s.stack.PushView("GamePanel");
        Seconds(1);
    }

    void Select(Map.Cell c) { Click(s.Cell(c.row, c.col).gameObject); }

    /// <summary>
    /// The empty cells are those not shown at the start, which the player must fill.
    /// </summary>
    static Map.Cell[] Empty() { return GameController.map.cells.Where(c => !c.isShow).ToArray(); }

    void Win()
    {
        var empty = Empty();
        foreach (var c in empty.Skip(1)) c.userValue = c.number;
        Select(empty[0]);
        Click(s.pad[empty[0].number].gameObject);
        // A digit lands 0.4 s after its key is tapped, so Win waits that long.
        Seconds(0.4f);
    }

    /// <summary>
    /// _number is the cell view's private Text for its value.
    /// </summary>
    Text Number(Map.Cell c) { return (Text)Get(s.Cell(c.row, c.col), "_number"); }

    /// <summary>
    /// The frame lets the stack change after OK.
    /// </summary>
    void Ok() { Click(s.ok.gameObject); Frames(1); }

    [Fact]
    public void Playing_a_level_selects_tries_digits_takes_notes_and_wins()
    {
        Play(0, 0);
        var map = GameController.map;
        // Difficulty 0, sublevel 0 is labelled "Beginner-1"; the sublevel is counted from 1.
        Assert.Equal("Beginner-1", s.game.level.text);
        Seconds(2);
        // One second from Play plus two more gives 3, shown as 00:03.
        Assert.Equal(3, UserData.currentCostTime);
        Assert.Equal("00:03", s.game.time.text.text);

        var empty = map.cells.Where(c => !c.isShow).ToList();
        var cell = empty[0];
        var view = s.Cell(cell.row, cell.col);
        Select(cell);
        Assert.Same(cell, NumberSelector.selectedCell);
        // Selecting stores the cell statically and swaps the view's sprite to its selected sprite.
        Assert.Same(view.selectedCell, view.GetComponent<Image>().sprite);

        var peer = map.cells.First(c => c.isShow && c.row == cell.row);
        // A digit already shown in the same row is a wrong try.
        Click(s.pad[peer.userValue].gameObject);
        Assert.False(s.pad[peer.userValue].gameObject.activeSelf);
        Assert.True(s.tryer.gameObject.activeSelf);
        Seconds(0.5f);
        Assert.Equal(0, cell.userValue);
        // The wrong key hides, the tryer appears and turns, the value is not kept and the clashing
        // cell flashes red; about 1.4 s later everything is back.
        Assert.True(s.tryer.transform.localRotation != Quaternion.identity);
        var flash = s.Cell(peer.row, peer.col).GetComponent<Image>().color;
        Assert.True(flash.r == 1 && flash.g < 0.9f);
        Seconds(0.9f);
        Assert.False(s.tryer.gameObject.activeSelf);
        Assert.True(s.pad[peer.userValue].gameObject.activeSelf);

        Click(s.pad[cell.number].gameObject);
        // The right digit is not set at once; it lands after 0.4 s.
        Assert.Equal(0, cell.userValue);
        Seconds(0.4f);
        Assert.Equal(cell.number, cell.userValue);
        Assert.Equal(cell.number.ToString(), Number(cell).text);

        var other = empty[1];
        Select(other);
        Click(s.mark.gameObject);
        Assert.True(GameController.markMode);
        // In mark mode a note toggles, so 3 twice leaves only 5.
        Click(s.pad[3].gameObject); Click(s.pad[5].gameObject); Click(s.pad[3].gameObject);
        Assert.Equal(new[] { 5 }, other.GetMarkValues());
        var tips = (Text[])Get(s.Cell(other.row, other.col), "_tipNumbers");
        // Tip texts are indexed by digit minus one: index 4 is 5 and index 2 is 3.
        Assert.True(tips[4].gameObject.activeSelf && !tips[2].gameObject.activeSelf);
        // Key 0 clears every note of the cell.
        Click(s.pad[0].gameObject);
        Assert.Empty(other.GetMarkValues());
        // The second click leaves mark mode.
        Click(s.mark.gameObject);

        foreach (var c in empty.Skip(2)) c.userValue = c.number;
        Select(other);
        Click(s.pad[other.number].gameObject);
        Seconds(0.4f);
        Assert.Equal("EndDialog", s.stack.currentView.name);
        Assert.Equal(UserData.currentCostTime, UserData.GetBestTime(0, 0));
        Assert.Equal(3, UserData.GetStarCount(0, 0));
        // The win stores the best time and 3 stars and pays 30 gold, 100 to 130.
        Assert.Equal(130, UserData.gold);
        Assert.Empty(errors);
    }

    [Fact]
    public void EndDialog_shows_the_win_counts_the_gold_unlocks_and_goes_next_then_prompts_for_rating()
    {
        Play(0, 0);
        Win();
        // EndDialog writes the level with a space where the game panel uses a dash.
        Assert.Equal(("Solved!", "Beginner 1", "00:01"), (s.end.title.text, s.end.level.text, s.end.time.text));
        Assert.True(s.endNext.gameObject.activeSelf && s.endMenu.gameObject.activeSelf && !s.endRetry.gameObject.activeSelf);
        // Winning sublevel 0 unlocks sublevel 1.
        Assert.Equal(1, UserData.GetUnlockSubLevel(0));
        // Counters start at 0 earned and 100 total, stars off.
        Assert.Equal(("0", "100"), (s.end.goldGet.text, s.gold.text));
        Assert.DoesNotContain(s.end.stars, i => i.enabled);
        // The rating dialog opens while the dialog counts up.
        Assert.True(Wait(() => AndroidDevice.dialog != null && AndroidDevice.dialog.isShowing));
        Seconds(2.5f);
        Assert.All(s.end.stars, i => Assert.True(i.enabled));
        // After 2.5 s all stars are on and 30 is shown; 1.5 s later the total reads 130.
        Assert.Equal("30", s.end.goldGet.text);
        Seconds(1.5f);
        Assert.Equal("130", s.gold.text);

        Click(s.endNext.gameObject);
        Frames(1);
        Assert.Equal("GamePanel", s.stack.currentView.name);
        // Next moves to sublevel 1, "Beginner-2".
        Assert.Equal((1, "Beginner-2"), (UserData.currentSubLevel, s.game.level.text));
        Assert.Empty(errors);
    }

    [Fact]
    public void EndDialog_after_a_loss_retries_or_resets_and_goes_to_the_menu_then_shows_an_interstitial()
    {
        PlayerPrefs.SetInt("iRate_neverRemind", 1);
        var sdk = new AdsEvents();
        // Ads are initialized, so an interstitial can play after the loss.
        ADController.Initialize();
        Play(1, 0);
        var cell = Empty()[0];
        cell.userValue = cell.number;
        // Losing shows "Failed" for "Easy 1", offers Retry instead of Next, unlocks nothing and
        // pays nothing.
        GameController.EndGame(false);
        Frames(1);
        Assert.Equal(("Failed", "Easy 1"), (s.end.title.text, s.end.level.text));
        Assert.True(!s.endNext.gameObject.activeSelf && s.endRetry.gameObject.activeSelf);
        Assert.Equal(0, UserData.GetUnlockSubLevel(1));
        Assert.True(Wait(() => sdk.events.Contains("finish video Finished")));
        Assert.Equal("0", s.end.goldGet.text);
        Assert.DoesNotContain(s.end.stars, i => i.enabled);

        Click(s.endRetry.gameObject);
        Frames(1);
        Assert.Equal("GamePanel", s.stack.currentView.name);
        // Retry restarts with the filled cell empty again.
        Assert.Equal(0, GameController.map.GetCell(cell.row, cell.col).userValue);

        cell = Empty()[0];
        cell.userValue = cell.number;
        Seconds(1);
        GameController.EndGame(false);
        Click(s.endMenu.gameObject);
        Frames(1);
        Assert.Equal("MenuPanel", s.stack.currentView.name);
        Assert.Equal(0, UserData.currentCostTime);
        // After another loss, Menu resets the time to 0 and clears the save of (1, 2)'s sibling
        // level (1, 0) too.
        Assert.Equal(0, LevelDataLoader.LoadSave(1, 0).GetCell(cell.row, cell.col).userValue);
        Assert.Empty(errors);
    }

    [Fact]
    public void The_board_is_saved_on_pause_quit_and_leaving_and_resumed_until_a_restart()
    {
        Play(1, 2);
        var e = Empty();
        int Saved(Map.Cell c) => LevelDataLoader.LoadSave(1, 2).GetCell(c.row, c.col).userValue;
        e[0].userValue = e[0].number;
        // The board is saved on pause, on quit and when GamePanel is popped, notes included.
        EngineLoop.Broadcast("OnApplicationPause", true);
        Assert.Equal(e[0].number, Saved(e[0]));
        e[1].userValue = e[1].number;
        Application.Quit();
        Assert.Equal(e[1].number, Saved(e[1]));
        e[2].AddMarkValue(4);
        Seconds(1);
        s.stack.PopView();
        Assert.Equal(new[] { 4 }, LevelDataLoader.LoadSave(1, 2).GetCell(e[2].row, e[2].col).GetMarkValues());

        GameController.StartLevel(2);
        s.stack.PushView("GamePanel");
        // Starting the same sublevel resumes the saved value and its label.
        Assert.Equal(e[1].number, GameController.map.GetCell(e[1].row, e[1].col).userValue);
        Assert.Equal(e[1].number.ToString(), Number(e[1]).text);
        Assert.Equal(2, UserData.currentCostTime);
        Seconds(1);
        // Time resumes from 2 (one second from Play plus one before leaving) and keeps counting.
        Assert.Equal(3, UserData.currentCostTime);

        GameController.Restart();
        // Restart empties every filled cell and resets the time.
        Assert.Equal(e.Length, Empty().Length);
        Assert.Equal(0, UserData.currentCostTime);
        GameController.map.GetCell(e[0].row, e[0].col).userValue = e[0].number;
        GameController.SaveCurrent();
        // ResetCurrentLevel clears the save that SaveCurrent just wrote.
        GameController.ResetCurrentLevel();
        Assert.Equal(0, Saved(e[0]));
        Assert.Empty(errors);
    }

    [Fact]
    public void A_snapshot_costs_20_gold_and_restores_the_board_and_the_daily_game_keeps_its_own()
    {
        Play(0, 1);
        var e = Empty();
        Assert.Equal("20", s.snapCost.text);
        Assert.False(s.restore.gameObject.activeSelf);
        e[0].userValue = e[0].number;
        Click(s.snap.gameObject);
        // A snapshot costs 20 gold, 100 to 80, and shows the restore button.
        Assert.Equal(80, UserData.gold);
        Assert.True(s.restore.gameObject.activeSelf);
        e[1].userValue = e[1].number;
        e[0].userValue = 0;
        // Restore brings back the board as snapped: e[0] filled, e[1] empty again.
        Click(s.restore.gameObject);
        Assert.Equal(e[0].number, GameController.map.GetCell(e[0].row, e[0].col).userValue);
        Assert.Equal(0, GameController.map.GetCell(e[1].row, e[1].col).userValue);
        Assert.Equal(e[0].number.ToString(), Number(e[0]).text);
        UserData.gold = 10;
        Click(s.snap.gameObject);
        // With 10 gold a snapshot is refused and nothing is charged.
        Assert.Equal(10, UserData.gold);

        var lines = Resources.Load<TextAsset>("Levels/1/0").text.Split('\n');
        // Caches a daily puzzle for day 7, hard 1, built from the first two lines of level file
        // 1/0 as question and answer.
        DailyData.Cache(new GameNet.DailyResponse.Payload { level = new GameNet.DailyResponse.DailyObject { dayIndex = 7, hard = 1, level = new GameNet.DailyResponse.Level { questing = lines[0], answer = lines[1] } } });
        GameController.StartToday();
        Assert.False(s.restore.gameObject.activeSelf);
        UserData.gold = 100;
        Click(s.snap.gameObject);
        // The daily game keeps its own snapshot, stored under day 7 and hard 1.
        Assert.True(UserData.HasSnapDaily(7, 1) && s.restore.gameObject.activeSelf);
        GameController.StartLevel(1);
        Assert.True(s.restore.gameObject.activeSelf);
        // The snapshot for (0, 1) survives the daily one.
        Assert.Equal(e[0].number, UserData.LoadMapFromSnap(0, 1).GetCell(e[0].row, e[0].col).userValue);
        Assert.Empty(errors);
    }

    [Fact]
    public void The_answer_is_bought_with_gold_after_confirming_refused_when_short_and_then_shown_and_hidden()
    {
        Play(1, 1);
        var cell = Empty()[0];
        Assert.Equal(("Answer", "200"), (s.answerLabel.text, s.answerCost.text));
        Click(s.showAnswer.gameObject);
        Frames(1);
        // The answer costs 200, so 100 gold only brings "Not enough gold.".
        Assert.Equal(("DialogMessage", "Not enough gold."), (s.stack.currentView.name, s.messageText.text));
        Ok();
        UserData.gold = 250;
        Click(s.showAnswer.gameObject);
        Frames(1);
        Assert.True(s.no.gameObject.activeSelf);
        Assert.Equal("Show the answer for this puzzle?", s.messageText.text);
        Ok();
        // With 250 gold a confirmation with No appears, and OK pays 200, leaving 50.
        Assert.Equal(("GamePanel", 50), (s.stack.currentView.name, UserData.gold));
        Assert.True(GameController.isAnswerVisible && Number(cell).gameObject.activeSelf);
        // The answer digit shows in red over the empty cell.
        Assert.Equal((cell.number.ToString(), Color.red), (Number(cell).text, Number(cell).color));
        Assert.Equal("Hide answer", s.answerLabel.text);
        Click(s.showAnswer.gameObject);
        Assert.False(GameController.isAnswerVisible || Number(cell).gameObject.activeSelf);
        // Hiding is free, and the save records that the answer was bought.
        Assert.Equal(("Show answer", 50), (s.answerLabel.text, UserData.gold));
        Assert.True(LevelDataLoader.LoadSave(1, 1).gotAnswer);
        Assert.Empty(errors);
    }

    [Fact]
    public void A_reward_video_gives_the_answer()
    {
        ADController.Initialize();
        Assert.True(Wait(ADController.IsRewardVideoReady));
        Play(2, 0);
        // With a reward video ready, the video option replaces the gold price.
        Assert.True(s.answerAd.activeSelf && !s.answerGold.activeSelf);
        Click(s.showAnswer.gameObject);
        Frames(1);
        Assert.Equal("Watch a video to get the answer?", s.messageText.text);
        Ok();
        Assert.True(Wait(() => GameController.map.gotAnswer));
        // The video grants the answer without taking gold and shows a message.
        Assert.Equal(("DialogMessage", "Show answer", 100), (s.stack.currentView.name, s.answerLabel.text, UserData.gold));
        Ok();
        Click(s.showAnswer.gameObject);
        // Once granted, the answer shows without another video.
        Assert.True(GameController.isAnswerVisible);
        Play(2, 1);
        // The next level offers the video again.
        Assert.True(s.answerAd.activeSelf && !s.answerGold.activeSelf);
        Click(s.showAnswer.gameObject);
        Frames(1);
        Ok();
        Assert.True(Wait(() => GameController.map.gotAnswer));
        Assert.Empty(errors);
    }

    [Fact]
    public void Help_fills_the_selected_or_first_wrong_cell_for_more_gold_each_use_and_without_gold_offers_the_video_dialog()
    {
        Play(0, 0);
        var empty = Empty();
        Assert.Equal("1", s.helpCost.text);
        Click(s.help.gameObject);
        // Help with no selection fills the first empty cell; the cost climbs by 2 per use: 1, then
        // 3, then 5.
        Assert.Equal((empty[0].number, 99, "3"), (empty[0].userValue, UserData.gold, s.helpCost.text));
        Assert.Equal(empty[0].number.ToString(), Number(empty[0]).text);
        Select(empty[3]);
        Click(s.help.gameObject);
        // With a cell selected, help fills that one and leaves the earlier empty cell alone; 99 -
        // 3 = 96.
        Assert.Equal((empty[3].number, 0, 96, "5"), (empty[3].userValue, empty[1].userValue, UserData.gold, s.helpCost.text));
        UserData.gold = 4;
        Click(s.help.gameObject);
        // Short of 5 gold, WatchDialog opens, no gold is taken and no cell is filled.
        Assert.Equal(("WatchDialog", 4, empty.Length - 2), (s.stack.currentView.name, UserData.gold, Empty().Length));
        Assert.Contains("No video available now", s.watch.GetComponent<WatchVideoDialog>().des.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void The_last_level_of_a_difficulty_ends_without_next()
    {
        UserData.SetUnlockSubLevel(0, 2);
        Play(0, 2);
        Win();
        // Sublevel 2 is the last of difficulty 0, so the dialog has no Next.
        Assert.False(s.endNext.gameObject.activeSelf);
        Click(s.endMenu.gameObject);
        // Menu keeps the current sublevel at 2.
        Assert.Equal(("MenuPanel", 2), (s.stack.currentView.name, UserData.currentSubLevel));
        Assert.Empty(errors);
    }

    [Fact]
    public void Pause_stops_the_timer_and_resumes_restarts_or_goes_to_the_menu_and_a_reset_stops_it()
    {
        Play(0, 2);
        var cell = Empty()[0];
        cell.userValue = cell.number;
        Click(s.back.gameObject);
        Seconds(2);
        // PauseDialog stops the timer, so 2 seconds add nothing to 1.
        Assert.Equal(("PauseDialog", 1), (s.stack.currentView.name, UserData.currentCostTime));
        Click(s.pauseResume.gameObject);
        Seconds(1);
        // Resume restarts the timer.
        Assert.Equal(("GamePanel", 2), (s.stack.currentView.name, UserData.currentCostTime));
        Click(s.back.gameObject);
        Click(s.pauseRestart.gameObject);
        Assert.Equal(("GamePanel", 0), (s.stack.currentView.name, UserData.currentCostTime));
        // Restart from pause resets the time and empties the cell.
        Assert.Equal(0, GameController.map.GetCell(cell.row, cell.col).userValue);
        s.game.time.Reset();
        Seconds(2);
        // After time.Reset the timer stays at 0 while play goes on.
        Assert.Equal(0, UserData.currentCostTime);
        Click(s.back.gameObject);
        Click(s.pauseMenu.gameObject);
        Assert.Equal("MenuPanel", s.stack.currentView.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void A_solved_level_reopens_with_its_stars_replays_without_gold_and_a_win_left_unshown_is_shown()
    {
        Play(0, 0);
        Win();
        Click(s.endNext.gameObject);
        s.stack.PopView();
        GameController.StartLevel(0);
        s.stack.PushView("GamePanel");
        Seconds(1);
        // A solved level reopens with its pass node and all stars; the bottom controls are hidden
        // and the mask takes input.
        Assert.True(s.passNode.activeSelf && !s.game.bottomNode.activeSelf && s.game.mask.raycastTarget);
        Assert.True(((GameObject[])Get(s.passNode.GetComponent<StarGroup>(), "_filledStars")).All(g => g.activeSelf));
        // The time shown is the 1-second winning time.
        Assert.Equal(1, UserData.currentCostTime);
        Click(s.restart.gameObject);
        Frames(1);
        Ok();
        // Restart asks to confirm, then clears the stars and empties the board.
        Assert.Equal(("GamePanel", 0), (s.stack.currentView.name, UserData.GetStarCount(0, 0)));
        Assert.True(s.game.bottomNode.activeSelf && !s.passNode.activeSelf && Empty().Length > 0);
        Win();
        // A replayed win pays nothing and unlocks nothing more: gold stays 130 and the dialog
        // shows 0 earned.
        Assert.Equal((130, 1, "0"), (UserData.gold, UserData.GetUnlockSubLevel(0), s.end.goldGet.text));

        s.stack.PopView(2);
        GameController.StartLevel(1);
        foreach (var c in Empty()) c.userValue = c.number;
        // A board that was filled and saved but never won through play is shown as won as soon as
        // GamePanel opens, and sublevel 2 is unlocked.
        GameController.SaveCurrent();
        s.stack.PushView("GamePanel");
        Frames(1);
        Assert.Equal(("EndDialog", 2), (s.stack.currentView.name, UserData.GetUnlockSubLevel(0)));
        Assert.Empty(errors);
    }
}
