/*
 * Keeps one static list of adapters per ad kind, filled by the Active* methods, and routes every
 * load and show through these lists. A load moves down a list from inside each adapter's callback,
 * so an adapter is asked only after the one before it has failed. A banner load also records which
 * adapter filled it in _loadedBanners, which ShowBanner and HideBanner consult. The Async variants
 * wrap the same callback path in a Task whose result is null or the error. All state is shared by
 * every caller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.Events;
using static XAds.Mediation.RewardVideoAdapter;

namespace XAds.Mediation
{
    /// <summary>
    /// Ad mediation: the adapters of each kind form a waterfall in the order they were activated. A load asks
    /// them in turn until one fills (callback null) or all failed (callback gets the last error); a show goes to
    /// the first adapter that is ready, a banner to the one that loaded it.
    /// </summary>
    public static class XAdMediation
    {
        static readonly List<BannerAdapter> _bannerAdapters = new List<BannerAdapter>();
        static readonly List<InterstAdapter> _interstAdapters = new List<InterstAdapter>();
        static readonly List<RewardVideoAdapter> _rewardVideoAdapters = new List<RewardVideoAdapter>();
        static readonly Dictionary<string, BannerAdapter> _loadedBanners = new Dictionary<string, BannerAdapter>();

        public static T ActiveBannerAdapter<T>() where T : BannerAdapter, new() { return Active<T, BannerAdapter>(_bannerAdapters); }
        public static T ActiveInterstAdapter<T>() where T : InterstAdapter, new() { return Active<T, InterstAdapter>(_interstAdapters); }
        public static T ActiveRewardVideoAdapter<T>() where T : RewardVideoAdapter, new() { return Active<T, RewardVideoAdapter>(_rewardVideoAdapters); }

        /// <summary>
        /// An adapter already in the list whose type is T or a subclass of T is returned instead of
        /// a new one. A new adapter is appended and activated, so the order of activation becomes
        /// the waterfall order.
        /// </summary>
        static T Active<T, TBase>(List<TBase> adapters) where T : TBase, new() where TBase : BaseAdapter
        {
            foreach (var item in adapters)
            {
                if (item is T active)
                {
                    return active;
                }
            }
            var adapter = new T();
            adapters.Add(adapter);
            adapter.Active();
            return adapter;
        }

        static void Load<T>(List<T> adapters, string placementId, UnityAction<string> completeAction, UnityAction<T> onLoaded = null,
            int index = 0, string error = "no adapter is active") where T : BaseAdapter
        {
            // Past the last adapter. With an empty list the default error is reported; otherwise
            // error holds the failure of the adapter tried last. For example, with two adapters
            // failing with e0 and then e1, the call with index 2 reports e1.
            if (index >= adapters.Count)
            {
                LogUtil.LogFormat("[XAds] load {0} failed: {1}", placementId, error);
                completeAction?.Invoke(error);
                return;
            }
            var adapter = adapters[index];
            adapter.Load(placementId, err =>
            {
                if (string.IsNullOrEmpty(err))
                {
                    LogUtil.LogFormat("[XAds] {0} loaded {1}", adapter.GetType().Name, placementId);
                    onLoaded?.Invoke(adapter);
                    completeAction?.Invoke(null);
                }
                else
                {
                    LogUtil.LogFormat("[XAds] {0} load {1} failed: {2}", adapter.GetType().Name, placementId, err);
                    Load(adapters, placementId, completeAction, onLoaded, index + 1, err);
                }
            });
        }

        static Task<string> LoadAsync(UnityAction<UnityAction<string>> load)
        {
            var tcs = new TaskCompletionSource<string>();
            // TrySetResult, so a repeated callback does not throw. The task's result is null when
            // an ad filled, otherwise the error.
            load(err => tcs.TrySetResult(err));
            return tcs.Task;
        }

        /// <summary>
        /// Activation order decides: an earlier adapter that is ready wins over any later one.
        /// </summary>
        static T FirstReady<T>(List<T> adapters, string placementId) where T : BaseAdapter
        {
            foreach (var adapter in adapters)
            {
                if (adapter.IsReady(placementId))
                {
                    return adapter;
                }
            }
            return null;
        }

        public static void LoadBanner(string placementId, UnityAction<string> completeAction)
        {
            // The entry is overwritten, so reloading a placement through another adapter moves its
            // show and hide to that adapter.
            Load(_bannerAdapters, placementId, completeAction, adapter => _loadedBanners[placementId] = adapter);
        }

        public static Task<string> LoadBannerAsync(string placementId) { return LoadAsync(done => LoadBanner(placementId, done)); }

        public static void ShowBanner(string placementId)
        {
            if (_loadedBanners.TryGetValue(placementId, out var adapter))
            {
                adapter.Show(placementId);
            }
            else
            {
                LogUtil.LogFormat("[XAds] banner {0} is not loaded", placementId);
            }
        }

        public static void HideBanner(string placementId)
        {
            // Unlike ShowBanner, a placement that was never loaded is ignored without logging.
            if (_loadedBanners.TryGetValue(placementId, out var adapter))
            {
                adapter.Hide(placementId);
            }
        }

        public static void LoadInterst(string placementId, UnityAction<string> completeAction) { Load(_interstAdapters, placementId, completeAction); }

        public static Task<string> LoadInterstAsync(string placementId) { return LoadAsync(done => LoadInterst(placementId, done)); }

        /// <summary>False when no adapter has the placement ready.</summary>
        public static bool ShowInterst(string placementId)
        {
            var adapter = FirstReady(_interstAdapters, placementId);
            adapter?.Show(placementId);
            return adapter != null;
        }

        public static void LoadRewardVideo(string placementId, UnityAction<string> completeAction) { Load(_rewardVideoAdapters, placementId, completeAction); }

        public static Task<string> LoadRewardVideoAsync(string placementId) { return LoadAsync(done => LoadRewardVideo(placementId, done)); }

        public static bool IsRewardVideoReady(string placementId) { return FirstReady(_rewardVideoAdapters, placementId) != null; }

        /// <summary>With no adapter ready, onComplete gets Failed.</summary>
        public static void ShowRewardVideo(string placementId, RewardVideoShowOption option)
        {
            var adapter = FirstReady(_rewardVideoAdapters, placementId);
            if (adapter == null)
            {
                LogUtil.LogFormat("[XAds] reward video {0} is not ready", placementId);
                // The option is dereferenced, so a null option throws NullReferenceException; a
                // null onComplete is skipped.
                option.onComplete?.Invoke(RewardVideoShowResult.Failed);
                return;
            }
            adapter.Show(placementId, option);
        }
    }
}
