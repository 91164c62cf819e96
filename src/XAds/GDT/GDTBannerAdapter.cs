/*
 * Serves banner placements by mapping each placement id to one GDTUnifiedAndroidBanner, created on
 * the first load request with the app id and banner pos id from GDTSetting. Load forwards the
 * banner's own result, while creation errors are logged and passed to the completion callback as
 * the exception message. Show and Hide act on a banner already in the map. Whenever a banner asks
 * for its position to be calculated, the adapter places it against the bottom edge of the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XAds.GDT.Android;
using XAds.Mediation;

namespace XAds.GDT
{
    public class GDTBannerAdapter : BannerAdapter
    {
        Dictionary<string, IGDTBanner> _banners = new Dictionary<string, IGDTBanner>();

        /// <summary>
        /// Returns the cached banner for a known placement; for a new one it throws when the app id
        /// or pos id is null or empty, and only a successfully built banner is stored.
        /// </summary>
        IGDTBanner CreateBannerIfNeed(string placementId)
        {
            if (_banners.ContainsKey(placementId))
            {
                return _banners[placementId];
            }

            var platformAppId = GDTSetting.appId;
            if (String.IsNullOrEmpty(platformAppId))
            {
                throw new Exception($"Can not find appId");
            }
            var placementUnitId = GDTSetting.GetBannerPosId(placementId);
            if (string.IsNullOrEmpty(placementUnitId))
            {
                throw new Exception($"Can not find posId for placement = {placementId}");
            }

            var banner = new GDTUnifiedAndroidBanner(platformAppId, placementUnitId);


            // The banner triggers this request itself; the lambda captures this banner, and the
            // adapter always answers with the bottom edge.
            banner.SetPositionCalculateRequest(() =>
            {
                UpdateBannerPosition(banner, BannerPosition.Bottom);
            });


            _banners.Add(placementId, banner);
            return banner;
        }

        IGDTBanner GetBanner(string placementId)
        {
            if (_banners.ContainsKey(placementId))
            {
                return _banners[placementId];
            }
            return null;
        }

        /// <summary>
        /// Reports true for every placement, whether or not a banner has been created or loaded.
        /// </summary>
        public override bool IsReady(string placementId)
        {
            return true;
        }

        protected override void OnInitialize()
        {
        }

        protected override void OnRequestHide(string placementId)
        {
            // Hiding a placement that was never loaded does nothing.
            if (_banners.ContainsKey(placementId))
            {
                _banners[placementId].Hide();
            }
        }

        protected override void OnRequestLoad(string placementId, UnityAction<string> completeAction)
        {
            try
            {
                var banner = this.CreateBannerIfNeed(placementId);

                banner.Load(err =>
                {
                    completeAction(err);
                });
            }
            catch (Exception ex)
            {
                // Exceptions from creating or starting the load become an error result, so the
                // caller still receives exactly one completion for a failed creation.
                UnityEngine.Debug.LogException(ex);
                completeAction(ex.Message);
            }

        }

        protected override void OnRequestShow(string placementId)
        {
            var banner = this.GetBanner(placementId);
            banner.Show();
        }

        private void UpdateBannerPosition(GDTUnifiedAndroidBanner banner, BannerPosition pos)
        {
            // For Bottom the y offset is screen height minus banner height, e.g. 1920 - 150 =
            // 1770; Top uses (0, 0), and any other value leaves the banner where it is.
            var height = Screen.height;
            var bannerHeight = banner.height;
            switch (pos)
            {
                case BannerPosition.Top:
                    banner.SetPosition(0, 0);
                    break;
                case BannerPosition.Bottom:
                    banner.SetPosition(0, height - bannerHeight);
                    break;
                default:
                    break;
            }
        }
    }
}
