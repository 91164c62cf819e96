/*
 * Wraps a native Android reward video ad behind GDTRewardVideo and turns its listener callbacks
 * into load results and RewardVideoShowOptions callbacks. Load finishes at once when an unshown,
 * unexpired ad is held. Otherwise it marks loading, stores the callback and calls loadAD. Show
 * stores the options and calls showAD. When playback begins the next ad starts loading, and on
 * close the reward flag collected since the show is reported. Errors go to the pending load
 * callback, and they reach the show options only when no load was in progress.
 */
using MS.CommonUtils;
using UnityEngine;
using UnityEngine.Events;
using XAds.Utils;

namespace XAds.GDT.Android
{
    public class GDTRewardVideoAndroid : GDTRewardVideo
    {
        internal class ADListener : AndroidJavaProxy
        {
            private UnityAction<int, string> _onNOAD;
            private UnityAction _onADReceiv;
            public event UnityAction eventVideoCached;
            public event UnityAction eventVideoLoaded;
            public event UnityAction eventVideoShow;
            public event UnityAction<bool> eventVideoClose;
            public event UnityAction<int, string> eventError;
            /// <summary>
            /// Reset when an ad is shown and set when onReward arrives, then passed to the close
            /// event, so a close reports true only if the reward came during that show.
            /// </summary>
            private bool _getReward;

            public ADListener() : base("com.qq.e.ads.rewardvideo.RewardVideoADListener")
            {
            }

            public void onADLoad()
            {
                ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (eventVideoLoaded != null)
                    {
                        eventVideoLoaded();
                    }
                });


            }
            public void onVideoCached()
            {
                ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (eventVideoCached != null)
                    {
                        eventVideoCached();
                    }
                });
            }
            public void onADShow()
            {
                ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    // Cleared before the show event so a reward from an earlier show cannot carry
                    // over.
                    _getReward = false;
                    if (this.eventVideoShow != null)
                    {
                        this.eventVideoShow();
                    }
                });
            }
            public void onADExpose() { }
            public void onReward()
            {
                ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    Debug.LogErrorFormat("[GDT] GetReward");
                    _getReward = true;
                });
            }
            public void onADClick() { }
            public void onVideoComplete()
            {

            }
            public void onADClose()
            {
                ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (eventVideoClose != null)
                    {
                        eventVideoClose(_getReward);
                    }
                });

            }
            public void onError(AndroidJavaObject aderror)
            {

                ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (eventError != null)
                    {
                        int errorCode = aderror.Call<int>("getErrorCode");
                        string errorMsg = aderror.Call<string>("getErrorMsg");
                        eventError(errorCode, errorMsg);
                    }
                });
            }
        }

        AndroidJavaObject _rewardVideo;
        /// <summary>
        /// Set on the first successful load and not cleared in this class; isReady relies on
        /// hasShown and isExpired to exclude a used or stale ad.
        /// </summary>
        bool _loaded;
        UnityAction<string> _loadCompleteAction;
        bool _isLoading;

        /// <summary>
        /// Callbacks of the show in progress; the close and error handlers take them and set the
        /// field back to null.
        /// </summary>
        RewardVideoShowOptions _showOptions;
        public GDTRewardVideoAndroid(string appId, string posId)
        {

            var listener = new ADListener();
            listener.eventVideoLoaded += () =>
             {
                 Debug.LogFormat("GDT reward video loaded");
                 _loaded = true;
                 _isLoading = false;
                 if (_loadCompleteAction != null)
                 {
                     var callback = _loadCompleteAction;
                     _loadCompleteAction = null;
                     callback(null);
                 }
             };

            listener.eventError += (code, err) =>
             {
                 Debug.LogFormat("GDT Reward video error, code = {0} ,reason = {1}", code, err);
                 // Captured before the flag is reset: an error during a load is reported through
                 // the load callback, and one with no load running goes to the show options.
                 var loadError = _isLoading;
                 _isLoading = false;
                 if (_loadCompleteAction != null)
                 {
                     var callback = this._loadCompleteAction;
                     this._loadCompleteAction = null;
                     callback(err);
                 }
                 if (!loadError && _showOptions != null)
                 {
                     var showOpt = this._showOptions;
                     this._showOptions = null;
                     showOpt.onError?.Invoke(err);
                 }
             };

            listener.eventVideoShow += () =>
            {
                if (_showOptions != null)
                {
                    _showOptions.onShowBegin?.Invoke();
                }
                // Starts loading the next ad as soon as this one begins playing; the null callback
                // means nobody waits for the result.
                Load(null);
            };
            listener.eventVideoClose += (hasReward) =>
             {
                 Debug.LogFormat("[GDT] onVideoClose,threadId = {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
                 var showOpt = this._showOptions;
                 this._showOptions = null;
                 showOpt.onClose?.Invoke(hasReward);
             };
            var volumeOn = false;


            Debug.LogFormat("[GDT] CreateRewardVideo appId = {0},posId = {1}", appId, posId);
            _rewardVideo = new AndroidJavaObject("com.qq.e.ads.rewardvideo.RewardVideoAD",
                AndroidNativeUtil.activity,
                appId,
                posId,
                listener,
                volumeOn);
        }

        public void Load(UnityAction<string> completeAction)
        {
            // With a ready ad the callback receives null at once and no native load is issued.
            if (isReady)
            {
                completeAction?.Invoke(null);
                return;
            }
            Debug.Log("[GDT] Load rewardVideo");
            _isLoading = true;
            _loadCompleteAction = completeAction;
            _rewardVideo.Call("loadAD");
        }

        public void Show(RewardVideoShowOptions options)
        {
            Debug.Log("[GDT] Show rewardVideo,threadId = " + System.Threading.Thread.CurrentThread.ManagedThreadId);
            // Each Show replaces any earlier options, so only the latest caller receives close or
            // error callbacks.
            _showOptions = options;
            _rewardVideo.Call("showAD");
        }

        public bool isReady
        {
            get
            {
                // All three must hold: loaded locally, not yet shown by the native object, and not
                // within the expiry margin.
                return isLoaded && !isExpired && !hasShown;
            }
        }

        public bool isLoading { get { return _isLoading; } }

        public bool isLoaded
        {
            get
            {
                return _loaded;
            }
        }

        public bool hasShown
        {
            get
            {
                // Each read is a call into the native object rather than a cached value.
                return _rewardVideo.Call<bool>("hasShown");
            }
        }

        public long expireTime
        {
            get
            {
                return _rewardVideo.Call<long>("getExpireTimestamp");
            }
        }

        public bool isExpired
        {
            get
            {
                using (var timeClass = new AndroidJavaClass("android.os.SystemClock"))
                {
                    // Compares the elapsedRealtime milliseconds clock with a one-second margin:
                    // with expireTime 50000 and now 49001, 49001 > 49000, so the ad already counts
                    // as expired. The using block disposes the Java class handle.
                    return timeClass.CallStatic<long>("elapsedRealtime") > expireTime - 1000;
                }
            }
        }
    }
}
