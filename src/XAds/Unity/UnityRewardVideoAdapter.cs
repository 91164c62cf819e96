/*
 * Rewarded-video adapter built on the Unity Ads listener callbacks. A load stores the caller's
 * callback per placement and calls Advertisement.Load; OnUnityAdsReady or OnUnityAdsDidError
 * completes it later. A show stores its option per placement, and OnUnityAdsDidStart and
 * OnUnityAdsDidFinish report to that option. The adapter registers as a listener in OnActive,
 * after OnInitialize has started the SDK with UnityAdSetting's game id and test flag. IsLoading
 * reports whether a load callback is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using XAds.Mediation;

namespace XAds.Unity
{
    public class UnityRewardVideoAdapter : RewardVideoAdapter, IUnityAdsListener
    {
        protected override void OnInitialize()
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(UnityAdSetting.gameId, UnityAdSetting.enableTest, false);
            }
        }

        /// <summary>
        /// Holds one pending callback per placement. A second load of the same placement replaces
        /// the stored callback, so the first one is not called.
        /// </summary>
        Dictionary<string, UnityAction<string>> _loadCompleteActions = new Dictionary<string, UnityAction<string>>();
        Dictionary<string, RewardVideoShowOption> _showOptions = new Dictionary<string, RewardVideoShowOption>();

        protected override void OnActive()
        {
            Advertisement.AddListener(this);
        }

        protected override void OnDeactive()
        {
            Advertisement.RemoveListener(this);
        }

        protected override void OnRequestLoad(string placementId, UnityAction<string> completeAction)
        {
            // When the placement is already ready, the load completes at once, in the same call,
            // and stores nothing.
            if (IsReady(placementId))
            {
                completeAction.Invoke(null);
                return;
            }
            if (_loadCompleteActions.ContainsKey(placementId))
            {
                _loadCompleteActions[placementId] = completeAction;
            }
            else
            {
                _loadCompleteActions.Add(placementId, completeAction);
            }
            Advertisement.Load(placementId);
        }

        protected override void OnRequestShow(string placementId, RewardVideoShowOption option)
        {
            if (_showOptions.ContainsKey(placementId))
            {
                _showOptions[placementId] = option;
            }
            else
            {
                _showOptions.Add(placementId, option);
            }
            Advertisement.Show(placementId);
        }

        public override bool IsReady(string placementId)
        {
            return Advertisement.IsReady(placementId);
        }
        public void OnUnityAdsReady(string placementId)
        {
            Debug.LogFormat("OnUnityAdsReady {0}", placementId);
            // Only a placement with a pending load completes. Its entry is removed before the
            // callback runs, so a load started from inside the callback keeps its own entry.
            if (_loadCompleteActions.ContainsKey(placementId))
            {
                var action = _loadCompleteActions[placementId];
                _loadCompleteActions.Remove(placementId);
                action.Invoke(null);
            }
        }

        public void OnUnityAdsDidError(string message)
        {
            Debug.Log(message);
            // the error names no placement, so every pending load ends with it
            var actions = new List<UnityAction<string>>(_loadCompleteActions.Values);
            _loadCompleteActions.Clear();
            foreach (var action in actions)
            {
                action.Invoke(message);
            }
        }

        public void OnUnityAdsDidStart(string placementId)
        {
            if (_showOptions.ContainsKey(placementId))
            {
                var option = _showOptions[placementId];
                if (option.onShowBegin != null)
                {
                    option.onShowBegin();
                }
            }
        }

        public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
        {
            if (_showOptions.ContainsKey(placementId))
            {
                var option = _showOptions[placementId];
                // The option is removed before onComplete runs, so a show started from the
                // callback stores its own option.
                _showOptions.Remove(placementId);
                if (option.onComplete != null)
                {
                    // Failed is kept for any ShowResult outside the three cases below.
                    RewardVideoShowResult result = RewardVideoShowResult.Failed;
                    switch (showResult)
                    {
                        case ShowResult.Finished:
                            result = RewardVideoShowResult.Finished;
                            break;
                        case ShowResult.Skipped:
                            result = RewardVideoShowResult.Skipped;
                            break;
                        case ShowResult.Failed:
                            result = RewardVideoShowResult.Failed;
                            break;
                    }
                    option.onComplete(result);
                }
            }
        }

        public override bool IsLoading(string placementId)
        {
            return _loadCompleteActions.ContainsKey(placementId);
        }
    }
}
