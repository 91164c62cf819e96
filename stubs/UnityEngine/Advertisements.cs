// Stand-in for Unity Ads (UnityEngine.Advertisements, SDK 3.x): a plain ad network answering on the main thread,
// a frame after each call. Initialize completes; a placement fills after a load (queued until initialized) and
// reports ready to every listener (a placement in UnityAdsStandIn.noFill reports an error instead); a show starts
// and finishes as the viewer acts (UnityAdsStandIn.viewerAction, Finished unless a test says the viewer skipped or
// the video failed) and uses the fill up. Without
// enablePerPlacementLoad the SDK loads by itself: a placement, once filled, fills again after each show.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum BannerPosition { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, CENTER }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public class BannerLoadOptions
    {
        public delegate void LoadCallback();
        public delegate void ErrorCallback(string message);
        public LoadCallback loadCallback { get; set; }
        public ErrorCallback errorCallback { get; set; }
    }

    /// <summary>The stand-in's settings and state: what the viewer does with a shown ad, device support, placements with no fill, the banner on screen.</summary>
    public static class UnityAdsStandIn
    {
        public static ShowResult viewerAction = ShowResult.Finished;
        public static bool supported = true;
        public static readonly HashSet<string> noFill = new HashSet<string>();
        public static string bannerShowing { get; internal set; }
        static UnityAdsStandIn() { EngineLoop.ResetHook += () => { viewerAction = ShowResult.Finished; supported = true; noFill.Clear(); bannerShowing = null; }; }
    }

    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        static readonly HashSet<string> ready = new HashSet<string>();
        static readonly List<string> pendingLoads = new List<string>();
        static bool initializing, perPlacementLoad;

        public static bool isInitialized { get; private set; }
        /// <summary>
        /// isSupported reads a flag that a test sets. Unity Ads instead reports whether the
        /// platform it runs on is supported.
        /// </summary>
        public static bool isSupported { get { return UnityAdsStandIn.supported; } }
        public static string gameId { get; private set; }
        public static bool testMode { get; private set; }

        static Advertisement()
        {
            EngineLoop.ResetHook += () => { listeners.Clear(); ready.Clear(); pendingLoads.Clear(); initializing = isInitialized = Banner.isLoaded = false; };
        }

        static void Later(Action a) { EngineLoop.Post(a); }
        static void Each(Action<IUnityAdsListener> a) { foreach (var l in listeners.ToArray()) a(l); }

        public static void Initialize(string gameId) { Initialize(gameId, false, false); }
        public static void Initialize(string gameId, bool testMode) { Initialize(gameId, testMode, false); }
        public static void Initialize(string gameId, bool testMode, bool enablePerPlacementLoad)
        {
            if (isInitialized || initializing) return;
            if (string.IsNullOrEmpty(gameId)) { Later(() => Each(l => l.OnUnityAdsDidError("Unity Ads SDK failed to initialize: invalid game id"))); return; }
            initializing = true;
            // testMode is only recorded, and ads behave the same either way. Unity Ads serves test
            // ads in test mode.
            Advertisement.gameId = gameId; Advertisement.testMode = testMode; perPlacementLoad = enablePerPlacementLoad;
            Later(() =>
            {
                isInitialized = true;
                foreach (var p in pendingLoads.ToArray()) Load(p);
                pendingLoads.Clear();
            });
        }

        public static void AddListener(IUnityAdsListener listener) { if (!listeners.Contains(listener)) listeners.Add(listener); }
        public static void RemoveListener(IUnityAdsListener listener) { listeners.Remove(listener); }
        public static bool IsReady(string placementId) { return ready.Contains(placementId); }

        public static void Load(string placementId)
        {
            if (!isInitialized) { if (!pendingLoads.Contains(placementId)) pendingLoads.Add(placementId); return; }
            Later(() =>
            {
                if (UnityAdsStandIn.noFill.Contains(placementId)) Each(l => l.OnUnityAdsDidError("Placement " + placementId + " has no fill"));
                else if (ready.Add(placementId)) Each(l => l.OnUnityAdsReady(placementId));
            });
        }

        public static void Show(string placementId)
        {
            if (!ready.Remove(placementId))
            {
                Later(() => { Each(l => l.OnUnityAdsDidError("Placement " + placementId + " is not ready")); Each(l => l.OnUnityAdsDidFinish(placementId, ShowResult.Failed)); });
                return;
            }
            var result = UnityAdsStandIn.viewerAction;
            Later(() =>
            {
                if (result != ShowResult.Failed) Each(l => l.OnUnityAdsDidStart(placementId));
                Later(() => { Each(l => l.OnUnityAdsDidFinish(placementId, result)); if (!perPlacementLoad) Load(placementId); });
            });
        }

        public static class Banner
        {
            public static bool isLoaded { get; internal set; }
            public static BannerPosition position { get; private set; } = BannerPosition.BOTTOM_CENTER;
            /// <summary>
            /// The position is only stored and moves nothing on screen.
            /// </summary>
            public static void SetPosition(BannerPosition position) { Banner.position = position; }
            /// <summary>
            /// placementId is ignored here: one isLoaded flag stands for every banner placement.
            /// Unity Ads loads the placement named.
            /// </summary>
            public static void Load(string placementId, BannerLoadOptions options)
            {
                Later(() =>
                {
                    if (!isInitialized) { options?.errorCallback?.Invoke("Unity Ads is not initialized"); return; }
                    isLoaded = true;
                    options?.loadCallback?.Invoke();
                });
            }
            public static void Show(string placementId) { if (isLoaded) UnityAdsStandIn.bannerShowing = placementId; }
            public static void Hide(bool destroy = false)
            {
                UnityAdsStandIn.bannerShowing = null;
                if (destroy) isLoaded = false;
            }
        }
    }
}
