/*
 * Abstract adapters through which XAdMediation drives each ad network. The internal Active, Load,
 * Show and Hide entry points forward to protected hooks that a network subclass implements. A load
 * reports through its callback: null means the ad filled, and any other value is an error, which
 * tells mediation to try its next adapter.
 */
using UnityEngine.Events;

namespace XAds.Mediation
{
    /// <summary>One ad network for one kind of ad; XAdMediation activates it and asks it per placement.</summary>
    public abstract class BaseAdapter
    {
        /// <summary>
        /// Runs OnInitialize before OnActive, so work done in OnActive, such as registering a
        /// listener, comes after the network's setup. XAdMediation calls this once, when it creates
        /// the adapter.
        /// </summary>
        internal void Active()
        {
            OnInitialize();
            OnActive();
        }

        internal void Load(string placementId, UnityAction<string> completeAction)
        {
            OnRequestLoad(placementId, completeAction);
        }

        protected abstract void OnInitialize();
        protected virtual void OnActive() { }
        protected virtual void OnDeactive() { }
        public abstract bool IsReady(string placementId);
        // completeAction: null when loaded, else the error
        protected abstract void OnRequestLoad(string placementId, UnityAction<string> completeAction);
    }

    public abstract class BannerAdapter : BaseAdapter
    {
        internal void Show(string placementId) { OnRequestShow(placementId); }
        internal void Hide(string placementId) { OnRequestHide(placementId); }
        protected abstract void OnRequestShow(string placementId);
        protected abstract void OnRequestHide(string placementId);
    }

    public abstract class InterstAdapter : BaseAdapter
    {
        internal void Show(string placementId) { OnRequestShow(placementId); }
        protected abstract void OnRequestShow(string placementId);
    }

    public abstract class RewardVideoAdapter : BaseAdapter
    {
        /// <summary>
        /// Finished and reward share Succeeded's value, and Skipped shares Canceled's. A caller
        /// therefore gets Succeeded for a finished video and Canceled for a skipped one, and a
        /// switch cannot use two names of one value as separate cases.
        /// </summary>
        public enum RewardVideoShowResult
        {
            Succeeded,
            Canceled,
            Failed,
            Finished = Succeeded,
            reward = Succeeded,
            Skipped = Canceled,
        }

        public class RewardVideoShowOption
        {
            public UnityAction onShowBegin;
            public UnityAction<RewardVideoShowResult> onComplete;
        }

        internal void Show(string placementId, RewardVideoShowOption option) { OnRequestShow(placementId, option); }
        public abstract bool IsLoading(string placementId);
        protected abstract void OnRequestShow(string placementId, RewardVideoShowOption option);
    }
}
