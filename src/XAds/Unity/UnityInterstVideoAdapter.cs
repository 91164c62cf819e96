/*
 * Loads and shows Unity Ads interstitial video placements through the SDK's listener callbacks.
 * While active, the adapter is registered as an IUnityAdsListener. Each load stores its completion
 * action in a dictionary keyed by the aliased placement ID, and OnUnityAdsReady removes that
 * action and invokes it with null. Placement IDs from the mediation layer are mapped to their
 * aliases before every SDK call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using XAds.Mediation;

namespace XAds.Unity
{
    public class UnityInterstVideoAdapter : InterstAdapter, IUnityAdsListener
    {
        protected override void OnInitialize()
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(UnityAdSetting.gameId, UnityAdSetting.enableTest, false);
            }
        }

        protected override void OnActive()
        {
            Advertisement.AddListener(this);
        }

        protected override void OnDeactive()
        {
            Advertisement.RemoveListener(this);
        }

        /// <summary>
        /// Pending load callbacks, at most one per aliased placement ID.
        /// </summary>
        Dictionary<string, UnityAction<string>> _loadCompleteActions = new Dictionary<string, UnityAction<string>>();

        public override bool IsReady(string placementId)
        {
            placementId = UnityAdSetting.Instance.GetPlacementAlisName(placementId);
            return Advertisement.IsReady(placementId);
        }

        protected override void OnRequestLoad(string placementId, UnityAction<string> onCompleted)
        {
            // A placement that is already ready completes at once, without calling
            // Advertisement.Load.
            if (IsReady(placementId))
            {
                onCompleted.Invoke(null);
                return;
            }
            placementId = UnityAdSetting.Instance.GetPlacementAlisName(placementId);
            // A newer request for the same placement replaces the older action, and the older one
            // is then never invoked.
            if (_loadCompleteActions.ContainsKey(placementId))
            {
                _loadCompleteActions[placementId] = onCompleted;
            }
            else
            {
                _loadCompleteActions.Add(placementId, onCompleted);
            }
            Advertisement.Load(placementId);
        }

        protected override void OnRequestShow(string placementId)
        {
            placementId = UnityAdSetting.Instance.GetPlacementAlisName(placementId);
            Advertisement.Show(placementId);
        }

        public void OnUnityAdsReady(string placementId)
        {
            placementId = UnityAdSetting.Instance.GetPlacementAlisName(placementId);
            if (_loadCompleteActions.ContainsKey(placementId))
            {
                var action = _loadCompleteActions[placementId];
                // The entry is removed before invoking, so a callback that requests another load
                // can register a fresh action.
                _loadCompleteActions.Remove(placementId);
                action.Invoke(null);
            }
        }

        public void OnUnityAdsDidError(string message)
        {
            // the error names no placement, so every pending load ends with it
            var actions = new List<UnityAction<string>>(_loadCompleteActions.Values);
            _loadCompleteActions.Clear();
            foreach (var action in actions)
            {
                action.Invoke(message);
            }
        }

        /// <summary>
        /// Start and finish events are received but not acted on.
        /// </summary>
        public void OnUnityAdsDidStart(string placementId)
        {
        }

        public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
        {
        }
    }
}
