/*
 * Serves interstitial placements by creating one GDTInterstAndroid per placement id on first use.
 * It takes the app id and pos id from GDTSetting and passes LogUtil.isLogEnable as the log switch.
 * Load, Show and IsReady all go through Ensure, so any of them can create the ad, and the
 * lifecycle hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using XAds.GDT.Android;
using XAds.Mediation;

namespace XAds.GDT
{
    public class GDTInterstAdapter : InterstAdapter
    {
        private Dictionary<string, GDTInterst> _intersts = new Dictionary<string, GDTInterst>();

        GDTInterst Ensure(string placementId)
        {
            if (_intersts.ContainsKey(placementId))
            {
                return _intersts[placementId];
            }
            var appId = GDTSetting.appId;
            var posId = GDTSetting.GetInterstPosId(placementId);
            _intersts.Add(placementId, new GDTInterstAndroid(appId, posId, LogUtil.isLogEnable));
            return _intersts[placementId];
        }


        protected override void OnInitialize()
        {
        }

        protected override void OnActive()
        {
        }

        protected override void OnDeactive()
        {
        }

        protected override void OnRequestLoad(string placementId, UnityAction<string> onCompleted)
        {
            Ensure(placementId).Load(onCompleted);
        }

        protected override void OnRequestShow(string placementId)
        {
            Ensure(placementId).Show();
        }

        public override bool IsReady(string placementId)
        {
            // For a placement not yet loaded this builds the native ad, which reports false until
            // its first receive event.
            return Ensure(placementId).isReady;
        }
    }
}
