using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XAds.GDT;
using XAds.GDT.Examples;
using XAds.Mediation;
using XAds.Utils;
using Xunit;
using static XAds.Mediation.RewardVideoAdapter;

public class GDTTests : AdsTest
{
    static readonly string[] buttons = { "btnLoad", "btnShow", "btnHide", "btnDestroy", "btnRVLoad", "btnRVShow", "btnInterstLoad", "btnInterstShow" };

    [Fact]
    public void GDTExampleLoadsAndShowsEachKindOfAd()
    {
        var root = UI("GDTExample");
        var example = root.AddComponent<GDTExample>();
        foreach (var b in buttons) Set(example, b, UI(b, root.transform, typeof(Button)).GetComponent<Button>());
        Frames(1);
        GameObject Btn(string name) => root.transform.Find(name).gameObject;
        int BannersOnScreen() => AndroidNativeUtil.rootView.Call<int>("getChildCount");

        Click(Btn("btnLoad"));
        Assert.True(Wait(() => Logged("Load Banner success")));
        Click(Btn("btnShow"));
        Click(Btn("btnShow"));
        Assert.True(Wait(() => BannersOnScreen() == 1 && Logged("[GDT] onADExposure")));
        Click(Btn("btnHide"));
        Assert.True(Wait(() => BannersOnScreen() == 0));

        Click(Btn("btnRVLoad"));
        Assert.True(Wait(() => Logged("LoadRewardVideo ")));
        Click(Btn("btnRVShow"));
        Assert.True(Wait(() => logs.Any(l => l.StartsWith("ShowRewardVideo res = "))));
        Assert.Equal(RewardVideoShowResult.reward, Enum.Parse<RewardVideoShowResult>(logs.First(l => l.StartsWith("ShowRewardVideo res = ")).Substring(22)));

        Click(Btn("btnInterstLoad"));
        Assert.True(Wait(() => Logged("[GDT] receive interst")));
        Click(Btn("btnInterstShow"));
        Assert.True(Wait(() => Logged("[GDT] interst exposure")));
        Assert.DoesNotContain(errors, e => e.StartsWith("Exception"));
    }

    [Fact]
    public void SettingGivesTestIdsInTestModeAndPlatformIdsOtherwise()
    {
        Assert.Equal(("1101152570", "4080052898050840", "6040295592058680"), (GDTSetting.appId, GDTSetting.GetBannerPosId("Banner"), GDTSetting.GetRewardVideoPosId("RewardVideo")));
        Set(GDTSetting.Instance, "_testMode", false);
        Assert.Equal(("1110452601", "7001835263748127", "5071238223941560"), (GDTSetting.appId, GDTSetting.GetBannerPosId("Banner"), GDTSetting.GetInterstPosId("Interst")));
        Assert.Null(GDTSetting.GetBannerPosId("Other"));
    }

    [Fact]
    public void LoadErrorReachesTheCallerAsItsText()
    {
        XAdMediation.ActiveBannerAdapter<XAds.Admob.AdmobBannerAdapter>();
        XAdMediation.ActiveBannerAdapter<GDTBannerAdapter>();
        Set(GDTSetting.Instance, "_testMode", false);
        string callbackError = "";
        XAdMediation.LoadBanner("Other", err => callbackError = err);
        Assert.Equal("Can not find posId for placement = Other", Await(XAdMediation.LoadBannerAsync("Other")));
        Assert.Equal("Can not find posId for placement = Other", callbackError);
        int loadThread = 0;
        XAdMediation.LoadBanner("Banner", err => loadThread = Environment.CurrentManagedThreadId);
        Assert.True(Wait(() => loadThread != 0));
        Assert.Equal(Environment.CurrentManagedThreadId, loadThread);
        XAdMediation.ShowBanner("Other");
        Frames(3);
        Assert.Equal(0, AndroidNativeUtil.rootView.Call<int>("getChildCount"));
    }

    [Fact]
    public void GDTRewardVideoShownTwiceFailsUntilReloaded()
    {
        var adapter = XAdMediation.ActiveRewardVideoAdapter<GDTRewardVideoAdapter>();
        Assert.Null(Await(XAdMediation.LoadRewardVideoAsync("RewardVideo")));
        Assert.True(XAdMediation.IsRewardVideoReady("RewardVideo"));
        var results = new System.Collections.Concurrent.ConcurrentQueue<RewardVideoShowResult>();
        XAdMediation.ShowRewardVideo("RewardVideo", new RewardVideoShowOption { onComplete = results.Enqueue });
        XAdMediation.ShowRewardVideo("RewardVideo", new RewardVideoShowOption { onComplete = results.Enqueue });
        Assert.True(Wait(() => results.Count == 2));
        Assert.Contains(RewardVideoShowResult.Failed, results);
        Assert.Contains(RewardVideoShowResult.Succeeded, results);
        Assert.True(Wait(() => XAdMediation.IsRewardVideoReady("RewardVideo")));
        var video = (GDTRewardVideo)((System.Collections.IDictionary)Get(adapter, "_rewardVideos"))["RewardVideo"];
        video.Load(null);
        // The video plays a while: the reload its start asks for finds no ad before the user closes it.
        var java = Get(Get(video, "_rewardVideo"), "java");
        var listener = (AndroidJavaProxy)Get(java, "listener");
        Set(Set(java, "valid", false), "shown", true);
        bool? closed = null;
        Set(video, "_showOptions", new RewardVideoShowOptions { onClose = r => closed = r });
        listener.Invoke("onADShow", new object[0]);
        listener.Invoke("onReward", new object[0]);
        Assert.True(Wait(() => logs.Any(l => l.StartsWith("GDT Reward video error"))));
        listener.Invoke("onADClose", new object[0]);
        Assert.True(Wait(() => closed != null) && closed.Value);
    }
}
