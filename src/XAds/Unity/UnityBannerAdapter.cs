/*
 * Runs Unity Ads banners for the mediation layer: it initializes the SDK with the configured game
 * ID and test flag, then loads, shows and hides a banner at the bottom centre. A load waits for
 * SDK initialization and reports success at once if a banner is already loaded. Otherwise it
 * starts one SDK load, shared through a static ManualSingal that any request arriving while it is
 * pending also awaits. The signal's result is null on success or the SDK's error text, and that
 * value goes to the caller's completion action.
 */
using System;
using MS.Async;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using XAds.Mediation;
using XAds.Unity;

namespace XAds.Unity
{
    public class UnityBannerAdapter : BannerAdapter
    {
        /// <summary>
        /// Condition that OnRequestLoad awaits before it touches the banner API.
        /// </summary>
        static Func<bool> IsAdvertisementInitialized = () =>
        {
            return Advertisement.isInitialized;
        };
        protected override void OnInitialize()
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(UnityAdSetting.gameId, UnityAdSetting.enableTest, false);
            }
        }

        public override bool IsReady(string placementId)
        {
            return Advertisement.IsReady(placementId);
        }

        protected override void OnRequestHide(string placementId)
        {
            Advertisement.Banner.Hide(false);
        }

        /// <summary>
        /// completeAction receives null on success and a reason string on failure, as in "not
        /// support".
        /// </summary>
        protected override async void OnRequestLoad(string placementId, UnityAction<string> completeAction)
        {
            if (!Advertisement.isSupported)
            {
                completeAction.Invoke("not support");
                return;
            }
            await IsAdvertisementInitialized;
            Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
            if (Advertisement.Banner.isLoaded)
            {
                completeAction.Invoke(null);
                return;
            }
            // Only the first of several overlapping requests calls Banner.Load; later ones skip
            // straight to awaiting the pending signal.
            if (_bannerLoadCompleteSingal == null)
            {
                _bannerLoadCompleteSingal = new MS.Async.ManualSingal<string>();
                LogUtil.LogFormat("UnityAd.LoadBanner");
                Advertisement.Banner.Load(placementId, new BannerLoadOptions()
                {
                    loadCallback = () =>
                    {
                        LogUtil.LogFormat("UnityAd.LoadBanner success");
                        // Each callback clears the field after setting the result, so the next
                        // request after completion starts a fresh load.
                        if (_bannerLoadCompleteSingal != null)
                        {
                            _bannerLoadCompleteSingal.SetResult(null);
                            _bannerLoadCompleteSingal = null;
                        }
                    },
                    errorCallback = (err) =>
                    {
                        LogUtil.LogFormat("UnityAd.LoadBanner failed:{0}", err);
                        if (_bannerLoadCompleteSingal != null)
                        {
                            _bannerLoadCompleteSingal.SetResult(err);
                            _bannerLoadCompleteSingal = null;
                        }
                    }
                });
            }
            var result = await _bannerLoadCompleteSingal;
            _bannerLoadCompleteSingal = null;
            completeAction.Invoke(result);
        }

        protected override void OnRequestShow(string placementId)
        {
            Advertisement.Banner.Show(placementId);
        }

        /// <summary>
        /// Static, so one pending load is shared by every instance of this adapter.
        /// </summary>
        static MS.Async.ManualSingal<string> _bannerLoadCompleteSingal = null;
    }
}
