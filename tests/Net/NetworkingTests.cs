// Http's success and error paths through the frame loop.
using System;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkingTests : NetTest
{
    [Fact]
    public void HttpCompletesOnTheMainThreadInsideAFrame()
    {
        bool? inFrame = null;
        int thread = 0;
        var http = Http.Create().Get(Game + "/getRank?uid=a&hard=0");
        http.OnCompleted(h => { inFrame = EngineLoop.inFrame; thread = Environment.CurrentManagedThreadId; });
        Thread.Sleep(300);
        Assert.Null(inFrame);
        Assert.True(Wait(() => inFrame != null));
        Assert.True(inFrame);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        Assert.False(http.hasError);
        Assert.Equal(-1, (int)JsonNode.Parse(http.responseText)["payload"]["selfRankNumber"]);
    }

    [Fact]
    public void HttpErrorsReachOnCompleted()
    {
        Assert.Equal("HTTP/1.1 404 Not Found", Complete(Http.Create().Get(Game + "/nothing")).error);
        var missing = Complete(Http.Create().Get(Game + "/getRank?uid=a"));
        Assert.True(missing.hasError);
        Assert.Contains("Missing hard", missing.responseText);
        Assert.Equal("Cannot resolve destination host", Complete(Http.Create().Get("https://elsewhere.example/dailysudoku/getDaily?uid=a")).error);
        server.Dispose();
        var down = Complete(Http.Create().SetFormData("uid", "a").SetFormData("name", "Ann").Post(Game + "/updateName"));
        Assert.True(down.hasError);
        Assert.Equal("Cannot connect to destination host", down.error);
    }
}
