using System.Collections.Generic;
using UnityEngine.Advertisements;
using Xunit;
using static XAds.Mediation.RewardVideoAdapter;

public class ADControllerTests : AdsTest
{
    [Fact]
    public void InitializePreloadsFallingBackFromAdmobToUnityAds()
    {
        var sdk = new AdsEvents();
        ADController.Initialize();
        Assert.True(Wait(() => ADController.IsRewardVideoReady() && Advertisement.Banner.isLoaded && Advertisement.IsReady("video")));
        Assert.True(Logged("[XAds] AdmobRewardVideoAdapter load rewardedVideo failed: Request Error: No ad to show."));
        Assert.True(Logged("[XAds] UnityRewardVideoAdapter loaded rewardedVideo"));

        var results = new List<RewardVideoShowResult>();
        ADController.ShowRewardVideo(new RewardVideoShowOption { onComplete = results.Add });
        Assert.True(Wait(() => results.Count == 1));
        Assert.Equal(RewardVideoShowResult.reward, results[0]);
        // Showing consumes the loaded video, so readiness is false right after the result and
        // comes back only once a new one loads during the frames that Wait steps.
        Assert.False(ADController.IsRewardVideoReady());
        Assert.True(Wait(ADController.IsRewardVideoReady));

        Assert.True(Await(ADController.ShowInterst()));
        Assert.True(Wait(() => sdk.events.Contains("finish video Finished")));

        ADController.ShowBanner();
        Assert.True(Wait(() => UnityAdsStandIn.bannerShowing == "banner"));
        ADController.HideBanner();
        Assert.Null(UnityAdsStandIn.bannerShowing);
        Assert.Empty(errors);
    }
}
