// The six endpoints through GameNet: answers computed from what was stored.
using System;
using System.Linq;
using Xunit;
using static GameNet;

public class GameServiceTests : NetTest
{
    static CommonResult Name(string uid, string name) { return Net<CommonResult>(d => PostUpdateName(uid, name, d)); }
    static void Pass(string uid, int hard, int n) { Assert.True(Net<CommonResult>(d => UploadPass(uid, hard, n, d)).success); }
    static PassRankResult.Payload Rank(string uid, int hard) { return Net<PassRankResult>(d => GetRank(uid, hard, d)).payload; }
    static DailyResponse.Payload Daily(string uid) { return Net<DailyResponse>(d => GetDaily(uid, d)).payload; }
    static bool Score(string uid, int day, int hard, int seconds) { return Net<CommonResult>(d => UploadDailyScore(uid, day, hard, seconds, d)).success; }

    [Fact]
    public void NamesAndPassCountsRankPerDifficulty()
    {
        Assert.True(Name("a", "Ann").success);
        Name("b", "Ben");
        var taken = Name("c", " ann ");
        Assert.False(taken.success);
        Assert.Contains("already used", taken.error);
        Assert.True(Name("a", "Ann").success);
        Assert.False(Name("c", "   ").success);

        Pass("a", 1, 5); Pass("b", 1, 9); Pass("c", 1, 7); Pass("b", 2, 1);
        var rank = Rank("c", 1);
        Assert.Equal(new[] { "Ben", "No name", "Ann" }, rank.rankList.Select(r => r.name));
        Assert.Equal(new[] { 9, 7, 5 }, rank.rankList.Select(r => r.totalPass));
        Assert.Equal(1, rank.selfRankNumber);

        Pass("a", 1, 12);
        rank = Rank("a", 1);
        Assert.Equal(("Ann", 0), (rank.rankList[0].name, rank.selfRankNumber));
        Assert.Equal(new[] { "Ben" }, Rank("a", 2).rankList.Select(r => r.name));
        Assert.Equal(-1, Rank("a", 2).selfRankNumber);

        var plain = Complete(Http.Create().SetFormData("uid", "a").SetFormData("hard", 1).SetFormData("value", "99").Post(Game + "/uploadPassCount"));
        Assert.Contains("Invalid pass count", plain.responseText);
        StartServer();
        Assert.Equal(12, Rank("a", 1).rankList[0].totalPass);
    }

    [Fact]
    public void OneDailyPuzzleADayThatExpiresAtMidnight()
    {
        var now = new DateTime(2024, 3, 1, 18, 0, 0, DateTimeKind.Utc);
        server.clock = () => now;
        var first = Daily("a").level;
        Assert.Equal(1, first.dayIndex);
        Assert.InRange(first.hard, 0, 4);
        Assert.Equal(6 * 3600, first.expiredRestTimeSeconds);
        string question = first.level.questing, answer = first.level.answer;
        Assert.Matches("^[1-9]{81}$", answer);
        for (int i = 0; i < 81; i++)
        {
            int r = i / 9, c = i % 9;
            var unit = Enumerable.Range(0, 9).SelectMany(k => new[] { r * 9 + k, k * 9 + c, (r / 3 * 3 + k / 3) * 9 + c / 3 * 3 + k % 3 });
            Assert.All(unit.Where(j => j != i), j => Assert.NotEqual(answer[i], answer[j]));
            Assert.True(question[i] == '0' || question[i] == answer[i]);
        }
        Assert.InRange(question.Count(ch => ch != '0'), 17, 45);

        now = now.AddHours(5);
        var later = Daily("b").level;
        Assert.Equal((1, question, 3600), (later.dayIndex, later.level.questing, later.expiredRestTimeSeconds));

        now = now.AddHours(2);
        var next = Daily("a").level;
        Assert.Equal(2, next.dayIndex);
        Assert.NotEqual(answer, next.level.answer);
        Assert.Equal(23 * 3600, next.expiredRestTimeSeconds);
    }

    [Fact]
    public void DailyScoresKeepTheBestTimeAndRankFastestFirst()
    {
        server.clock = () => new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        var daily = Daily("a").level;
        int day = daily.dayIndex, hard = daily.hard;
        Name("b", "Ben");
        Score("a", day, hard, 300); Score("b", day, hard, 200); Score("a", day, hard, 250); Score("a", day, hard, 400);
        Assert.False(Score("c", day, (hard + 1) % 5, 100));
        Assert.False(Score("c", day + 1, hard, 100));

        StartServer();
        var rank = Net<DailyRankResponse>(d => GetDailyRank("a", day, hard, d)).payload;
        Assert.Equal(new[] { "Ben", "No name" }, rank.rankList.Select(r => r.name));
        Assert.Equal(new[] { 200, 250 }, rank.rankList.Select(r => r.passTime));
        Assert.Equal(new[] { "b", "a" }, rank.rankList.Select(r => r.uid));
        Assert.All(rank.rankList, r => Assert.Equal((day, hard), (r.dayIndex, r.hard)));
        Assert.Equal(1, rank.selfRankNumber);
        Assert.Equal(0, Daily("b").selfRankNumber);
        Assert.Equal(-1, Daily("c").selfRankNumber);
        Assert.False(Net<DailyRankResponse>(d => GetDailyRank("a", day + 1, hard, d)).success);
    }
}
