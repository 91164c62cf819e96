/*
 * Wraps a native Android unified interstitial ad behind the GDTInterst interface. The constructor
 * builds an ADListener, attaches handlers that update isReady and consume the pending load
 * callback, and then creates the native object with the activity, app id, pos id and that
 * listener. Load stores one callback and calls loadAD. The listener later answers it once, with
 * null on success or the error message on failure. Show and ShowAsPop display the ad, exposure
 * marks it as no longer ready, and closing the ad starts the next load.
 */
using MS.CommonUtils;
using UnityEngine;
using UnityEngine.Events;
using XAds.Utils;

namespace XAds.GDT.Android
{
    public class GDTInterstAndroid : GDTInterst
    {
        /// <summary>
        /// Native interstitial handle; Load, Show, ShowAsPop and Close all act through this object.
        /// </summary>
        AndroidJavaObject _interst;
        // Cached load callback
        UnityAction<string> _loadCallback;

        /// <summary>
        /// Set first in the constructor so the constructor's own log line already obeys it;
        /// LogFormat prints nothing when false.
        /// </summary>
        bool _logEnable;

        void LogFormat(string msg, params object[] ps)
        {
            if (_logEnable)
            {
                Debug.LogFormat(msg, ps);
            }
        }

        public GDTInterstAndroid(string appId, string posId, bool logEnable = false)
        {
            _logEnable = logEnable;
            LogFormat("[GDT] new InterstAndroid,appId = {0},posId = {1}", appId, posId);
            // The listener is created and wired before the native object because the Java
            // constructor receives it as an argument.
            var listener = new ADListener();
            listener.eventAdReceived += () =>
            {
                LogFormat("[GDT] receive interst");
                isReady = true;
                // Copy and clear the callback before invoking it, so a callback that calls Load
                // again keeps the new callback it stored instead of having it wiped afterwards.
                var callback = this._loadCallback;
                this._loadCallback = null;
                callback?.Invoke(null);
            };

            // Only the message reaches the caller; the numeric code goes no further than this
            // handler.
            listener.eventNoAd += (code, err) =>
            {
                LogFormat("[GDT] no interst ad");
                isReady = false;
                var callback = this._loadCallback;
                this._loadCallback = null;
                callback?.Invoke(err);
            };

            // Exposure means the loaded ad has been used, so isReady drops to false until the next
            // receive event.
            listener.eventAdExposure += () =>
            {
                LogFormat("[GDT] interst exposure");
                isReady = false;
            };

            listener.eventAdClosed += () =>
            {
                //关闭了加载下一张
                Load(null);
            };

            // Constructor arguments are passed in this order: activity, app id, pos id, listener.
            _interst = new AndroidJavaObject("com.qq.e.ads.interstitial2.UnifiedInterstitialAD",
                AndroidNativeUtil.activity,
                appId,
                posId,
                listener);
        }

        // http://developer.qq.com/wiki/developerWIKI/index.html?dir=android&file=com.qq.e.ads&class=UnifiedInterstitialAD&title=UnifiedInterstitialAD$loadAD
        public void Load(UnityAction<string> onCompleted)
        {
            LogFormat("[GDT] load interst");
            // Only one callback is held; calling Load again before the first completes replaces
            // it, and the earlier callback is never invoked.
            _loadCallback = onCompleted;
            _interst.Call("loadAD");
        }

        public void Show()
        {

            // Display is routed through AndroidNativeUtil.RunOnUiThread, while Load and Close call
            // the native object directly.
            AndroidNativeUtil.RunOnUiThread(() =>
            {
                _interst.Call("show");
            });

        }

        public void ShowAsPop()
        {
            AndroidNativeUtil.RunOnUiThread(() =>
            {
                _interst.Call("showAsPopupWindow");
            });
        }

        /// <summary>
        /// Starts false and changes only inside the listener handlers: true on receive, false on
        /// no-ad and exposure.
        /// </summary>
        public bool isReady { get; private set; }

        public void Close()
        {
            _interst.Call("close");
        }

        /// <summary>
        /// AndroidJavaProxy routes Java interface calls to C# methods by name, so these method
        /// names must match the Java listener interface; the empty ones accept callbacks that need
        /// no action.
        /// </summary>
        internal class ADListener : AndroidJavaProxy
        {
            public event UnityAction eventVideoCached;
            public event UnityAction eventAdClosed;
            public event UnityAction eventAdReceived;
            public event UnityAction eventAdExposure;
            public event UnityAction<int, string> eventNoAd;

            public ADListener() : base("com.qq.e.ads.interstitial2.UnifiedInterstitialADListener")
            {
            }

            public void onADReceive()
            {
                MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (this.eventAdReceived != null)
                    {
                        this.eventAdReceived();
                    }
                });
            }

            public void onVideoCached()
            {
                MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (this.eventVideoCached != null)
                    {
                        this.eventVideoCached();
                    }
                });
            }
            /// <summary>
            /// The error code and message are read from the Java error object only when a handler
            /// is attached.
            /// </summary>
            public void onNoAD(AndroidJavaObject aderror)
            {
                MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (this.eventNoAd != null)
                    {
                        int code = aderror.Call<int>("getErrorCode");
                        string msg = aderror.Call<string>("getErrorMsg");
                        this.eventNoAd(code, msg);
                    }
                });
            }

            public void onADOpened()
            {
            }

            public void onADExposure()
            {
                MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (this.eventAdExposure != null)
                    {
                        this.eventAdExposure();
                    }
                });
            }

            public void onADClicked() { }

            public void onVideoComplete()
            {

            }

            public void onADLeftApplication() { }

            public void onADClosed()
            {
                MS.CommonUtils.ActionExecutorThreadSafe.Default.Execute(() =>
                {
                    if (this.eventAdClosed != null)
                    {
                        this.eventAdClosed();
                    }
                });
            }
        }
    }
}
