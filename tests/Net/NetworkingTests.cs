// Http's success and error paths through the frame loop; CloudAtlas' WebRequest and WWW against the ad server.
#pragma warning disable SYSLIB0014 // WebRequest: CloudAtlas asks the ad server through it
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkingTests : NetTest
{
    class Runner : MonoBehaviour { }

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

    [Fact]
    public void AdServerAnswersWebRequestAndServesItsImagesToWWW()
    {
        JsonNode Ad(string lan)
        {
            var req = WebRequest.Create("https://adserver.example/index.php/cloud/atlas/com.example.sampleapp1/googleplay?lan=" + lan);
            req.Method = "GET";
            using (var rsp = (HttpWebResponse)req.GetResponse())
                return JsonNode.Parse(new StreamReader(rsp.GetResponseStream()).ReadToEnd());
        }
        var first = Ad("Chinese");
        var second = Ad("English");
        Assert.NotEqual("com.example.sampleapp1", (string)first["package"]);
        Assert.NotEqual((string)first["package"], (string)second["package"]);
        Assert.Equal("googleplay", (string)first["channel"]);
        Assert.False(string.IsNullOrEmpty((string)first["id"]));
        Assert.Contains((string)first["desc"], ch => ch > 127);
        Assert.DoesNotContain((string)second["desc"], ch => ch > 127);
        Assert.Throws<WebException>(() => WebRequest.Create("https://elsewhere.example/"));

        Texture2D image = null, icon = null;
        string missing = null;
        IEnumerator Download()
        {
            var www = new WWW((string)first["imageVertical"]);
            yield return www;
            image = www.texture;
            www = new WWW((string)first["icon"]);
            yield return www;
            icon = www.texture;
            www = new WWW((string)first["icon"] + ".missing");
            yield return www;
            missing = www.error;
        }
        new GameObject("Loader").AddComponent<Runner>().StartCoroutine(Download());
        Assert.True(Wait(() => missing != null));
        Assert.Equal((360, 640), (image.width, image.height));
        Assert.Equal((96, 96), (icon.width, icon.height));
        Assert.Equal("HTTP/1.1 404 Not Found", missing);
    }
}
