/*
 * Wraps a native Android unified banner view, created on first use with the activity, app ID,
 * position ID and a listener proxy whose results come back as OnADReceive or OnNoAD. Load, Show,
 * Hide and Destroy post their work to the activity's UI thread with runOnUiThread, so it runs
 * later, in the order posted. Show adds the view to the activity's root view and Hide removes it,
 * with _isVisible recording which was done last.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using XAds.Utils;

namespace XAds.GDT.Android
{
    // banner
    // see http://developer.qq.com/wiki/developerWIKI/index.html?dir=android&file=com.qq.e.ads&class=UnifiedBannerView&title=UnifiedBannerView
    public class GDTUnifiedAndroidBanner : IGDTBanner
    {
        /// <summary>
        /// Implements the Java listener interface named in the base call; Java calls these methods
        /// by name, so each must keep the interface method's name and parameters.
        /// </summary>
        public class BannerADListener : AndroidJavaProxy
        {
            System.Action<int, string> _onNOAD;
            System.Action _onADReceiv;
            public UnityAction eventAdExposure { get; set; }
            public BannerADListener(System.Action<int, string> onNOAD, System.Action onADReceiv) : base("com.qq.e.ads.banner2.UnifiedBannerADListener")
            {
                _onNOAD = onNOAD;
                _onADReceiv = onADReceiv;
            }
            void onNoAD(AndroidJavaObject error)
            {
                var errCode = error.Call<int>("getErrorCode");
                var errMsg = error.Call<string>("getErrorMsg");
                Debug.LogWarningFormat("[GDT] OnNOAD,errorCode = {0},errorMsg = {1}", errCode, errMsg);
                if (_onNOAD != null)
                {
                    _onNOAD(errCode, errMsg);
                }

            }

            public void onADReceive()
            {
                Debug.Log("[GDT] Receive AD");
                if (_onADReceiv != null)
                {
                    _onADReceiv();
                }
            }
            public void onADOpenOverlay()
            {
                Debug.Log("[GDT] onADOpenOverlay");
            }
            public void onADLeftApplication()
            {
                Debug.Log("[GDT] onADLeftApplication");
            }
            /// <summary>
            /// Runs eventAdExposure if one is set; the banner sets it to an empty action.
            /// </summary>
            public void onADExposure()
            {
                Debug.Log("[GDT] onADExposure");
                if (this.eventAdExposure != null)
                {
                    this.eventAdExposure();
                }
            }
            public void onADClosed()
            {
                Debug.Log("[GDT] onADClosed");
            }
            public void onADCloseOverlay()
            {
                Debug.Log("[GDT] onADCloseOverlay");
            }
            public void onADClicked()
            {
                Debug.Log("[GDT] onADClicked");
            }
        }
        const string BANNER_CLASS_NAME = "com.qq.e.ads.banner2.UnifiedBannerView";
        AndroidJavaObject _banner;
        private string _appID;
        private string _posID;
        UnityAction<string> _loadCallback;
        bool _isAdLoaded;
        bool _isDestroyed;
        bool _isVisible;
        UnityAction _onCalculatePosition;
        public GDTUnifiedAndroidBanner(string appID, string posID)
        {
            _appID = appID;
            _posID = posID;
            Debug.LogFormat("new GDTUnifiedBanner appId = {0},posId = {1}", appID, posID);
        }

        /// <summary>
        /// Creates the Java banner once and returns the same one until Destroy clears it; both
        /// listener callbacks hand their work to ActionExecutorThreadSafe.Default.Execute rather
        /// than calling OnNoAD or OnADReceive directly.
        /// </summary>
        private AndroidJavaObject CreateBannerIfNeed()
        {
            if (_banner == null)
            {
                _banner = new AndroidJavaObject(BANNER_CLASS_NAME, AndroidNativeUtil.activity, _appID, _posID
                , new BannerADListener(
                    (code, err) =>
                    {
                        MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() => this.OnNoAD(code, err));
                    },
                    () =>
                    {
                        MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() => this.OnADReceive());
                    })
                { eventAdExposure = () => { } }
                );
            }
            return _banner;
        }

        /// <summary>
        /// The load callback is taken and cleared before it runs, so it fires once per Load and a
        /// Load made from inside it keeps its new callback; success passes null.
        /// </summary>
        void OnADReceive()
        {
            this._isAdLoaded = true;
            var callback = _loadCallback;
            this._loadCallback = null;
            callback?.Invoke(null);
        }
        /// <summary>
        /// Failure passes the error message to the same one-shot callback and marks the ad as not
        /// loaded.
        /// </summary>
        void OnNoAD(int errCode, string err)
        {
            this._isAdLoaded = false;
            var callback = _loadCallback;
            this._loadCallback = null;
            callback?.Invoke(err);
        }


        /// <summary>
        /// Set banner refresh interval
        /// </summary>
        /// <param name="intervalSeconds">interval in seconds</param>
        public void SetRefreshInternal(int intervalSeconds)
        {
            if (this._isDestroyed)
            {
                Debug.LogError("[GDT] Banner already destroyed");
                return;
            }
            // Creates the banner if needed, so the interval can be set before Load; this call is
            // made on the calling thread, not posted to the UI thread.
            CreateBannerIfNeed().Call("setRefresh", intervalSeconds);
        }

        private static void RunUiThread(UnityAction action)
        {
            AndroidNativeUtil.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                action();
            }));
        }

        /// <summary>
        /// Stores the callback, replacing any earlier one still waiting, then posts loadAD to the
        /// UI thread, where the banner is created on first load.
        /// </summary>
        public void Load(UnityAction<string> callback)
        {
            if (this._isDestroyed)
            {
                Debug.LogError("[GDT] Banner already destroyed");
                return;
            }
            this._loadCallback = callback;
            AndroidNativeUtil.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                this.CreateBannerIfNeed().Call("loadAD");
            }));
        }

        public bool isVisible => _isVisible;

        public int width => Screen.width;
        /// <summary>
        /// Height is the screen width divided by 6.4, truncated: a 1080-pixel-wide screen gives
        /// 1080 / 6.4 = 168.75, so 168.
        /// </summary>
        public int height => (int)(width / 6.4f);



        /// <summary>
        /// Moves the view by translation in pixels; does nothing before the banner exists.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            if (_banner == null)
            {
                return;
            }
            _banner.Call("setTranslationX", (float)x);
            _banner.Call("setTranslationY", (float)y);
        }

        /// <summary>
        /// The request runs on every Show, after the view is added, so the owner can compute and
        /// set the position then.
        /// </summary>
        public void SetPositionCalculateRequest(UnityAction onRequestCalculatePosition)
        {
            _onCalculatePosition = onRequestCalculatePosition;
        }

        public void Show()
        {
            if (this._isDestroyed)
            {
                Debug.LogError("[GDT] Banner already destroyed");
                return;
            }
            AndroidNativeUtil.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // Load must be called before Show; since both post to the UI thread in call order,
                // the banner Load creates exists by the time this runs.
                if (this._banner == null)
                {
                    Debug.LogError("[GDT] call load first");
                    return;
                }
                // The guard keeps a second Show from adding the same view to the root view again.
                if (!this._isVisible)
                {
                    this._isVisible = true;
                    AndroidNativeUtil.rootView.Call("addView", _banner);
                }
                if (this._onCalculatePosition != null)
                {
                    this._onCalculatePosition();
                }
            }));
        }

        void HideRaw()
        {
            if (this._isDestroyed)
            {
                Debug.LogError("[GDT] Banner already destroyed");
                return;
            }
            if (this._banner == null)
            {
                return;
            }
            this._isVisible = false;
            AndroidNativeUtil.rootView.Call("removeView", _banner);
        }

        /// <summary>
        /// Unlike the other methods, Hide on a destroyed banner returns quietly without logging.
        /// </summary>
        public void Hide()
        {
            if (this._isDestroyed)
            {
                return;
            }

            AndroidNativeUtil.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                HideRaw();
            }));
        }

        /// <summary>
        /// Hides, destroys and drops the Java banner on the UI thread; _isDestroyed is set only
        /// when that posted work runs.
        /// </summary>
        public void Destroy()
        {
            if (this._isDestroyed)
            {
                Debug.LogError("[GDT] Banner already destroyed");
                return;
            }
            AndroidNativeUtil.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                HideRaw();
                if (this._banner != null)
                {
                    this._banner.Call("destroy");
                    this._banner = null;
                }
                this._isDestroyed = true;
            }));
        }
    }
}
