using System.Collections.Generic;
using UnityEngine.Advertisements;
using XAds.GDT;
using XAds.Mediation;
using XAds.Unity;
using Xunit;
using static XAds.Mediation.RewardVideoAdapter;

public class UnityAdsTests : AdsTest
{
    [Fact]
    public void UnityAdaptersLoadAndShowThroughTheSdkCallbacks()
    {
        XAdMediation.ActiveBannerAdapter<UnityBannerAdapter>();
        XAdMediation.ActiveInterstAdapter<UnityInterstVideoAdapter>();
        XAdMediation.ActiveRewardVideoAdapter<UnityRewardVideoAdapter>();
        var sdk = new AdsEvents();

        Assert.Null(Await(XAdMediation.LoadBannerAsync("banner")));
        Assert.True(Advertisement.isInitialized && Advertisement.Banner.isLoaded && Advertisement.testMode);
        XAdMediation.ShowBanner("banner");
        Assert.Equal("banner", UnityAdsStandIn.bannerShowing);
        XAdMediation.HideBanner("banner");
        Assert.Null(UnityAdsStandIn.bannerShowing);

        Assert.Null(Await(XAdMediation.LoadInterstAsync("interst")));
        Assert.Contains("ready video", sdk.events);
        Assert.True(XAdMediation.ShowInterst("interst"));
        Assert.True(Wait(() => sdk.events.Contains("finish video Finished")));
        Assert.False(XAdMediation.ShowInterst("interst"));

        Assert.Null(Await(XAdMediation.LoadRewardVideoAsync("rewardedVideo")));
        var results = new List<RewardVideoShowResult>();
        bool began = false;
        XAdMediation.ShowRewardVideo("rewardedVideo", new RewardVideoShowOption { onShowBegin = () => began = true, onComplete = results.Add });
        Assert.True(Wait(() => results.Count == 1));
        Assert.True(began);
        Assert.Equal(RewardVideoShowResult.reward, results[0]);
    }

    [Fact]
    public void RewardShowMapsSkippedAndFailedAndNotReady()
    {
        XAdMediation.ActiveRewardVideoAdapter<UnityRewardVideoAdapter>();
        var results = new List<RewardVideoShowResult>();
        var option = new RewardVideoShowOption { onComplete = results.Add };
        XAdMediation.ShowRewardVideo("rewardedVideo", option);
        foreach (var action in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Assert.Null(Await(XAdMediation.LoadRewardVideoAsync("rewardedVideo")));
            UnityAdsStandIn.viewerAction = action;
            XAdMediation.ShowRewardVideo("rewardedVideo", option);
            Assert.True(Wait(() => results.Count == (action == ShowResult.Skipped ? 2 : 3)));
        }
        Assert.Equal(new[] { RewardVideoShowResult.Failed, RewardVideoShowResult.Canceled, RewardVideoShowResult.Failed }, results);
    }

    [Fact]
    public void LoadsEndWithTheErrorWhenAPlacementHasNoFill()
    {
        var reward = XAdMediation.ActiveRewardVideoAdapter<UnityRewardVideoAdapter>();
        XAdMediation.ActiveInterstAdapter<UnityInterstVideoAdapter>();
        UnityAdsStandIn.noFill.UnionWith(new[] { "rewardedVideo", "video" });
        Assert.Equal("Placement rewardedVideo has no fill", Await(XAdMediation.LoadRewardVideoAsync("rewardedVideo")));
        Assert.False(reward.IsLoading("rewardedVideo"));
        Assert.Equal("Placement video has no fill", Await(XAdMediation.LoadInterstAsync("interst")));
    }

    [Fact]
    public void AdaptersAreTriedInTheOrderTheyWereActivated()
    {
        XAdMediation.ActiveInterstAdapter<UnityInterstVideoAdapter>();
        XAdMediation.ActiveInterstAdapter<GDTInterstAdapter>();
        var sdk = new AdsEvents();
        Assert.Null(Await(XAdMediation.LoadInterstAsync("Interst")));
        Assert.True(XAdMediation.ShowInterst("Interst"));
        Assert.True(Wait(() => sdk.events.Contains("start Interst")));
        Assert.False(Logged("[GDT] load interst"));
    }

    [Fact]
    public void BannerLoadFailsWhereUnityAdsIsUnsupported()
    {
        UnityAdsStandIn.supported = false;
        XAdMediation.ActiveBannerAdapter<UnityBannerAdapter>();
        Assert.Equal("not support", Await(XAdMediation.LoadBannerAsync("banner")));
        XAdMediation.ShowBanner("banner");
        Assert.Null(UnityAdsStandIn.bannerShowing);
    }
}
