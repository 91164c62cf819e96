/*
 * Manages banner, interstitial and rewarded-video ads, each under a fixed placement name.
 * Initialize runs once before the first scene loads. It registers AdMob and Unity Ads adapters for
 * all three kinds, then preloads the reward, banner and interstitial ads in turn. Each load
 * returns a Task whose string result is an error message, with null or empty meaning success, and
 * the show methods check it first.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using SelleNix;
using XAds.Admob;
using XAds.Mediation;
using XAds.Unity;

public class ADController
{
    static bool _initialized;
    const string NameOfBanner = "banner";
    const string NameOfRewardAd = "rewardedVideo";
    const string NameOfInterst = "interst";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public async static void Initialize()
    {
        // The flag turns repeat calls into no-ops, so adapters are registered only once per
        // process.
        if (_initialized)
            return;
        _initialized = true;

        XAdMediation.ActiveBannerAdapter<AdmobBannerAdapter>();
        XAdMediation.ActiveInterstAdapter<AdmobInterstAdapter>();
        XAdMediation.ActiveRewardVideoAdapter<AdmobRewardVideoAdapter>();

        XAdMediation.ActiveRewardVideoAdapter<UnityRewardVideoAdapter>();
        XAdMediation.ActiveBannerAdapter<UnityBannerAdapter>();
        XAdMediation.ActiveInterstAdapter<UnityInterstVideoAdapter>();

        // Each load is awaited in its own try, so an exception from one is logged and the next
        // load still starts. Error strings that come back without an exception are not checked
        // here.
        try
        {
            await LoadRewardVideoAsync();//start reward ad loading
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }

        try
        {
            await LoadBannerAsync();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        try
        {
            await LoadInterstAsync();
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }
    }

    public static bool IsRewardVideoReady()
    {
        return XAdMediation.IsRewardVideoReady(NameOfRewardAd);
    }

    /// <summary>
    /// Anwait result will be null if loaded successfull
    /// </summary>
    /// <returns></returns>
    public static Task<string> LoadRewardVideoAsync()
    {
        return XAdMediation.LoadRewardVideoAsync(NameOfRewardAd);
    }

    /// <summary>
    /// Show a rewarded video that has already been loaded such as calling <see cref="LoadRewardVideoAsync"/>
    /// </summary>
    /// <param name="options"></param>
    public static void ShowRewardVideo(RewardVideoAdapter.RewardVideoShowOption options)
    {
        XAdMediation.ShowRewardVideo(NameOfRewardAd, options);
    }

    /// <summary>
    /// Anwait result will be null if loaded successfull
    /// </summary>
    /// <returns></returns>
    static Task<string> LoadInterstAsync()
    {
        return XAdMediation.LoadInterstAsync(NameOfInterst);
    }

    /// <summary>
    /// Will show or load interstAd
    /// </summary>
    /// <returns></returns>
    public static async Task<bool> ShowInterst()
    {
        // Returns false if the load reports an error; otherwise returns whatever the mediation
        // layer returns for the show.
        var result = await LoadInterstAsync();
        if(string.IsNullOrEmpty(result))
        {
            return XAdMediation.ShowInterst(NameOfInterst);
        }
        return false;
    }

    static Task<string> LoadBannerAsync()
    {
        return XAdMediation.LoadBannerAsync(NameOfBanner);
    }

    /// <summary>
    /// Callers cannot await this async void method. On a load error it logs a warning and shows
    /// nothing.
    /// </summary>
    public async static void ShowBanner()
    {
        string error = await LoadBannerAsync();
        if(string.IsNullOrEmpty(error))
        {
            XAdMediation.ShowBanner(NameOfBanner);
        }
        else
        {
            Debug.LogWarning(error);
        }
    }

    public static void HideBanner()
    {
        XAdMediation.HideBanner(NameOfBanner);
    }
}
