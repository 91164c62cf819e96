// The six endpoints GameNet calls, through Http and GameNet.URLS' shapes: answers computed from what was stored.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class GameServiceTests : NetTest
{
    static string[] Names(JsonNode payload) { return payload["rankList"].AsArray().Select(r => (string)r["name"]).ToArray(); }

    [Fact]
    public void NamesAndPassCountsRankPerDifficulty()
    {
        Assert.True((bool)Post("/updateName", "uid", "a", "name", "Ann")["success"]);
        Post("/updateName", "uid", "b", "name", "Ben");
        var taken = Post("/updateName", "uid", "c", "name", " ann ");
        Assert.False((bool)taken["success"]);
        Assert.Contains("already used", (string)taken["error"]);
        Assert.True((bool)Post("/updateName", "uid", "a", "name", "Ann")["success"]);
        Assert.False((bool)Post("/updateName", "uid", "c", "name", "   ")["success"]);

        Post("/uploadPassCount", "uid", "a", "hard", 1, "value", Encrypt(5));
        Post("/uploadPassCount", "uid", "b", "hard", 1, "value", Encrypt(9));
        Post("/uploadPassCount", "uid", "c", "hard", 1, "value", Encrypt(7));
        Post("/uploadPassCount", "uid", "b", "hard", 2, "value", Encrypt(1));
        var rank = Get(string.Format(Game + "/getRank?uid={0}&hard={1}", "c", 1))["payload"];
        Assert.Equal(new[] { "Ben", "No name", "Ann" }, Names(rank));
        Assert.Equal(new[] { 9, 7, 5 }, rank["rankList"].AsArray().Select(r => (int)r["totalPass"]));
        Assert.Equal(1, (int)rank["selfRankNumber"]);

        Post("/uploadPassCount", "uid", "a", "hard", 1, "value", Encrypt(12));
        rank = Get(Game + "/getRank?uid=a&hard=1")["payload"];
        Assert.Equal("Ann", Names(rank)[0]);
        Assert.Equal(0, (int)rank["selfRankNumber"]);
        Assert.Equal(new[] { "Ben" }, Names(Get(Game + "/getRank?uid=a&hard=2")["payload"]));
        Assert.Equal(-1, (int)Get(Game + "/getRank?uid=a&hard=2")["payload"]["selfRankNumber"]);

        var plain = Post("/uploadPassCount", "uid", "a", "hard", 1, "value", "99");
        Assert.False((bool)plain["success"]);
        StartServer();
        Assert.Equal(12, (int)Get(Game + "/getRank?uid=a&hard=1")["payload"]["rankList"][0]["totalPass"]);
    }

    [Fact]
    public void OneDailyPuzzleADayThatExpiresAtMidnight()
    {
        var now = new DateTime(2024, 3, 1, 18, 0, 0, DateTimeKind.Utc);
        server.clock = () => now;
        var first = Get(Game + "/getDaily?uid=a")["payload"]["level"];
        Assert.Equal(1, (int)first["dayIndex"]);
        Assert.InRange((int)first["hard"], 0, 4);
        Assert.Equal(6 * 3600, (int)first["expiredRestTimeSeconds"]);
        string question = (string)first["level"]["questing"], answer = (string)first["level"]["answer"];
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
        var later = Get(Game + "/getDaily?uid=b")["payload"]["level"];
        Assert.Equal(1, (int)later["dayIndex"]);
        Assert.Equal(question, (string)later["level"]["questing"]);
        Assert.Equal(3600, (int)later["expiredRestTimeSeconds"]);

        now = now.AddHours(2);
        var next = Get(Game + "/getDaily?uid=a")["payload"]["level"];
        Assert.Equal(2, (int)next["dayIndex"]);
        Assert.NotEqual(answer, (string)next["level"]["answer"]);
        Assert.Equal(23 * 3600, (int)next["expiredRestTimeSeconds"]);
    }

    [Fact]
    public void DailyScoresKeepTheBestTimeAndRankFastestFirst()
    {
        server.clock = () => new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        var daily = Get(Game + "/getDaily?uid=a")["payload"]["level"];
        int day = (int)daily["dayIndex"], hard = (int)daily["hard"];
        Post("/updateName", "uid", "b", "name", "Ben");
        Post("/uploadDailyScore", "uid", "a", "dayIndex", day, "hard", hard, "passSeconds", Encrypt(300));
        Post("/uploadDailyScore", "uid", "b", "dayIndex", day, "hard", hard, "passSeconds", Encrypt(200));
        Post("/uploadDailyScore", "uid", "a", "dayIndex", day, "hard", hard, "passSeconds", Encrypt(250));
        Post("/uploadDailyScore", "uid", "a", "dayIndex", day, "hard", hard, "passSeconds", Encrypt(400));
        Assert.False((bool)Post("/uploadDailyScore", "uid", "c", "dayIndex", day, "hard", (hard + 1) % 5, "passSeconds", Encrypt(100))["success"]);
        Assert.False((bool)Post("/uploadDailyScore", "uid", "c", "dayIndex", day + 1, "hard", hard, "passSeconds", Encrypt(100))["success"]);

        StartServer();
        var rank = Get(string.Format(Game + "/getDailyRank?uid={0}&dayIndex={1}&hard={2}", "a", day, hard))["payload"];
        Assert.Equal(new[] { "Ben", "No name" }, Names(rank));
        Assert.Equal(new[] { 200, 250 }, rank["rankList"].AsArray().Select(r => (int)r["passTime"]));
        Assert.Equal(new[] { "b", "a" }, rank["rankList"].AsArray().Select(r => (string)r["uid"]));
        Assert.All(rank["rankList"].AsArray(), r => Assert.Equal((day, hard), ((int)r["dayIndex"], (int)r["hard"])));
        Assert.Equal(1, (int)rank["selfRankNumber"]);
        Assert.Equal(0, (int)Get(Game + "/getDaily?uid=b")["payload"]["selfRankNumber"]);
        Assert.Equal(-1, (int)Get(Game + "/getDaily?uid=c")["payload"]["selfRankNumber"]);
        Assert.False((bool)Get(string.Format(Game + "/getDailyRank?uid=a&dayIndex={0}&hard={1}", day + 1, hard))["success"]);
    }
}
