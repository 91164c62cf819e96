/*
 * Runs the Player program's non-public static Main with the persistent path and checks that it
 * returns 0, requests only the Main scene and leaves a reward video ready.
 */
using System.Reflection;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : AdsTest
{
    [Fact]
    public void ThePlayerRunsTheInitializersThenBootUntilItAsksForMain()
    {
        var main = Assembly.Load("Player").GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        Assert.Equal(0, main.Invoke(null, new object[] { new[] { persistentPath } }));
        Assert.Equal(new[] { "Main" }, SceneManager.loadRequests);
        Assert.True(ADController.IsRewardVideoReady());
    }
}
