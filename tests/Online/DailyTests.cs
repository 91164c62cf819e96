/*
 * Tests the daily challenge against the test server: fetching today's puzzle, playing and scoring
 * it, the rank list and own row in DailyMenu, paying the reward only once, reusing and expiring
 * the cache, and the messages shown when a fetch fails. The constructor registers the name "Ann"
 * for this uid on the server and also sets it locally, so the own row can show it. The small
 * helpers read the day label, the challenge button's label and the own row's texts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameNet;

public class DailyTests : OnlineScene
{
    public DailyTests()
    {
        Net<CommonResult>(d => PostUpdateName(UserData.uid, "Ann", d));
        UserData.playerName = "Ann";
    }

    /// <summary>
    /// _dayIndex is a private Text of DailyMenu, read by reflection; it holds labels such as "Day
    /// 1".
    /// </summary>
    string Day() { return ((Text)Get(daily, "_dayIndex")).text; }
    string Button() { return challenge.GetComponentInChildren<Text>().text; }
    /// <summary>
    /// The own row is the last DailyRankItem because OnlineScene parents it to the menu after the
    /// list, and the search goes depth first.
    /// </summary>
    string[] Self() { return daily.GetComponentsInChildren<DailyRankItem>().Last().GetComponentsInChildren<Text>().Select(t => t.text).ToArray(); }

    [Fact]
    public void TodaysChallengeIsFetchedPlayedScoredAndRewardedOnce()
    {
        // Another user "b" fetches today and uploads 600 seconds, so the list holds one score
        // before the player plays.
        var today = Net<DailyResponse>(d => GetDaily("b", d)).payload.level;
        Net<CommonResult>(d => UploadDailyScore("b", today.dayIndex, today.hard, 600, d));
        stack.PushView("DailyMenu");
        Assert.True(Wait(() => Rows(dailyList).Length == 1));
        Assert.True(File.Exists(Path.Combine(persistentPath, "DailyPayload")));
        // "b" never registered a name, so the row shows "No name"; 600 seconds is formatted as
        // 00:10:00.
        Assert.Equal(new[] { "NO.1", "No name", "00:10:00" }, Rows(dailyList)[0]);
        Assert.Equal(new[] { "--", "Ann", "--" }, Self());
        Assert.Equal(("Day 1", "Challenge"), (Day(), Button()));

        Click(challenge);
        Assert.Equal("GamePanel", current);
        Assert.True(UserData.isDailyMode);
        Assert.Equal(today.level.answer, string.Concat(GameController.map.cells.Select(c => c.number)));
        // Every empty cell but the first is filled directly, and the first is entered through the
        // board and pad, so that last input completes the puzzle.
        Seconds(2);
        var empty = GameController.map.cells.Where(c => !c.isShow).ToList();
        foreach (var c in empty.Skip(1)) c.userValue = c.number;
        Click(s.Cell(empty[0].row, empty[0].col).gameObject);
        Click(s.pad[empty[0].number].gameObject);
        Assert.True(Wait(() => current == "EndDialog"));
        // Completion may be recorded after EndDialog appears, hence the Wait.
        Assert.True(Wait(() => DailyData.GetPlayingStatus().isCompleted));
        Click(s.endNext.gameObject);
        Assert.Equal("DailyMenu", current);
        Assert.True(Wait(() => Rows(dailyList).Length == 2));
        // The player's 2 seconds beat b's 600, so the own row ranks first.
        Assert.Equal(new[] { "NO.1", "Ann", "00:00:02" }, Self());
        Assert.Equal("Get reward", Button());

        int gold = UserData.gold;
        // A second click must not pay again: the reward is (hard + 1) * 100, e.g. 200 gold for
        // hard 1.
        Click(challenge);
        Click(challenge);
        Assert.Equal(gold + (today.hard + 1) * 100, UserData.gold);
        Assert.True(Wait(() => Button() == "Done"));
        Click(challenge);
        Assert.Equal(gold + (today.hard + 1) * 100, UserData.gold);
        Assert.Empty(errors);
    }

    /// <summary>
    /// Popping first keeps a single DailyMenu on the stack, so each call shows it freshly pushed.
    /// </summary>
    void Reopen() { if (current == "DailyMenu") stack.PopView(); stack.PushView("DailyMenu"); }

    [Fact]
    public void TheCacheIsShownUntilItExpiresOrItsRankIsDirtyAndFailedFetchesShowTheirError()
    {
        var clock = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        // A fixed UTC clock lets the test move to the next day by adding one day.
        server.clock = () => clock;
        Reopen();
        Assert.True(Wait(() => Self()[1] == "Ann"));
        server.Dispose();
        Reopen();
        // With the server down, the menu stays open for 0.5 s and still shows day 1, so it comes
        // from the cache.
        Assert.False(Wait(() => current != "DailyMenu", 0.5));
        Assert.Equal("Day 1", Day());

        // A dirty rank forces a fetch despite a fresh cache; its failure shows a message but keeps
        // the menu.
        DailyData.MarkRankDirty();
        Reopen();
        Assert.Equal("Cannot connect to destination host", Message());
        Assert.Equal("DailyMenu", current);

        StartServer();
        clock = clock.AddDays(1);
        // Zeroing the cached expiry makes the cache count as expired, so this open fetches day 2
        // and rewrites the payload file.
        DailyData.GetCachedDailyData().level.expiredUnixTime = 0;
        Reopen();
        Assert.True(Wait(() => Day() == "Day 2"));
        Assert.Equal(2, SelleNix.IO.IOUtil.DeserializeObjectFromFile<DailyResponse.Payload>("DailyPayload").level.dayIndex);

        server.Dispose();
        DailyData.GetCachedDailyData().level.expiredUnixTime = 0;
        Reopen();
        Assert.Equal("Cannot connect to destination host", Message());
        // When the day itself has expired and the fetch fails, the menu closes, unlike the
        // rank-only failure above.
        Assert.Equal("MenuPanel", current);
        Application.internetReachability = NetworkReachability.NotReachable;
        Reopen();
        Assert.Equal("No network connection, please try again later.", Message());
        Assert.Equal("MenuPanel", current);
    }

    [Fact]
    public void AnExpiredChallengeWonButNotRewardedStillPaysThenTheNewDayStartsAndALossPaysNothing()
    {
        var clock = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        server.clock = () => clock;
        var hard = Net<DailyResponse>(DailyData.GetDailyDataFromServerNewly).payload.level.hard;
        // The win is recorded in 90 seconds without collecting, so the reward is still owed when
        // the day changes.
        Assert.True(Net<CommonResult>(d => DailyData.CompleteChallenge(90, d)).success);
        clock = clock.AddDays(1);
        DailyData.GetCachedDailyData().level.expiredUnixTime = 0;
        Reopen();
        Assert.True(Wait(() => Button() == "Get reward"));
        // The old day is shown with its 00:01:30 before day 2 is loaded.
        Assert.Equal(new[] { "NO.1", "Ann", "00:01:30" }, Self());
        Assert.Equal("Day 1", Day());

        int gold = UserData.gold;
        Click(challenge);
        Assert.True(Wait(() => Button() == "Challenge"));
        Assert.Equal(gold + (hard + 1) * 100, UserData.gold);
        // Collecting pays first and then moves the menu to day 2.
        Assert.Equal(("Day 2", 2), (Day(), DailyData.GetPlayingStatus().dayIndex));
        Assert.Equal(new[] { "--", "Ann", "--" }, Self());

        gold = UserData.gold;
        Click(challenge);
        Seconds(2);
        // A loss after 2 seconds pays nothing and leaves the stored time at 0.
        GameController.EndGame(false);
        Seconds(3);
        Assert.Equal((gold, 0), (UserData.gold, UserData.GetCostTime(DailyData.hard, UserData.currentSubLevel)));
        Assert.Empty(errors);
    }
}
