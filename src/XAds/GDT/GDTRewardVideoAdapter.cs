/*
 * Converts between the mediation reward video API and GDTRewardVideo. GDTRewardVideoAdapter lazily
 * creates one GDTRewardVideoAndroid per placement. On show it builds a RewardVideoShowOptions
 * whose callbacks map the close reward flag and errors to RewardVideoShowResult values.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using XAds.GDT.Android;
using XAds.Mediation;

namespace XAds.GDT
{
    /// <summary>
    /// Per-show callbacks; each field may be left null, and the callers invoke them with the
    /// null-conditional operator.
    /// </summary>
    public class RewardVideoShowOptions
    {
        public UnityAction<string> onError;
        public UnityAction<bool> onClose;
        public UnityAction onShowBegin;  //广告播放开始回调
    }


    public class GDTRewardVideoAdapter : RewardVideoAdapter
    {
        Dictionary<string, GDTRewardVideo> _rewardVideos = new Dictionary<string, GDTRewardVideo>();

        GDTRewardVideo EnsureRewardVideo(string placementId)
        {
            if (_rewardVideos.ContainsKey(placementId))
            {
                return _rewardVideos[placementId];
            }

            var appId = GDTSetting.appId;
            var posId = GDTSetting.GetRewardVideoPosId(placementId);
            var video = new GDTRewardVideoAndroid(appId, posId);
            _rewardVideos.Add(placementId, video);
            return video;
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


        /// <summary>
        /// Unlike IsReady, this does not create the ad: an unknown placement simply reports false.
        /// </summary>
        public override bool IsLoading(string placementId)
        {
            if (!_rewardVideos.ContainsKey(placementId))
            {
                return false;
            }
            return _rewardVideos[placementId].isLoading;
        }

        public override bool IsReady(string placementId)
        {
            return EnsureRewardVideo(placementId).isReady;
        }

        protected override void OnRequestLoad(string placementId, UnityAction<string> completeAction)
        {
            EnsureRewardVideo(placementId).Load(completeAction);
        }

        protected override void OnRequestShow(string placementId, RewardVideoShowOption option)
        {
            var video = EnsureRewardVideo(placementId);
            var showOpt = new RewardVideoShowOptions();
            // Closing with the reward earned reports Succeeded, closing without it reports
            // Canceled, and a show error reports Failed.
            showOpt.onClose = getReward =>
            {
                option.onComplete?.Invoke(getReward ? RewardVideoShowResult.Succeeded : RewardVideoShowResult.Canceled);
            };
            showOpt.onError = (error) =>
             {
                 option.onComplete?.Invoke(RewardVideoShowResult.Failed);
             };
            showOpt.onShowBegin = () =>
            {
                option.onShowBegin?.Invoke();
            };
            video.Show(showOpt);
        }
    }
}
