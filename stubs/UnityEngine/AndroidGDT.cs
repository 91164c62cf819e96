// Stand-in for the GDT (Tencent Guangdiantong) Android ad SDK the XAds.GDT adapters drive over the Android
// bridge: unified banner, rewarded video and unified interstitial. A plain network: a request with an app id
// and a position id fills, one without answers "no ad"; a shown ad is watched to the end and closed; every
// answer goes to the listener on the Android UI thread, as the SDK does.
using System;

namespace UnityEngine
{
    [JavaClass("com.qq.e.comm.util.AdError")]
    class AdError
    {
        readonly int code; readonly string msg;
        public AdError(int code, string msg) { this.code = code; this.msg = msg; }
        public int getErrorCode() { return code; }
        public string getErrorMsg() { return msg; }
    }

    /// <summary>What the GDT ads share: the request to the network and the listener it answers.</summary>
    abstract class GDTAd : View
    {
        protected readonly AndroidJavaProxy listener;
        readonly bool valid;
        protected bool loaded, shown;
        protected GDTAd(string appId, string posId, AndroidJavaProxy listener)
        {
            this.listener = listener;
            valid = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(posId);
        }
        protected void Answer(string method, params object[] args) { JavaVM.RunOnUiThread(() => JavaVM.Callback(listener, method, args)); }
        protected void Request(string onFill, string onNoAd, params string[] more)
        {
            JavaVM.RunOnUiThread(() =>
            {
                if (!valid) { JavaVM.Callback(listener, onNoAd, new AdError(4001, "appId or posId is empty")); return; }
                loaded = true; shown = false;
                JavaVM.Callback(listener, onFill);
                foreach (var m in more) JavaVM.Callback(listener, m);
            });
        }
    }

    [JavaClass("com.qq.e.ads.banner2.UnifiedBannerView")]
    class UnifiedBannerView : GDTAd
    {
        public UnifiedBannerView(Activity activity, string appId, string posId, AndroidJavaProxy listener) : base(appId, posId, listener) { }
        public void loadAD() { Request("onADReceive", "onNoAD"); }
        public void setRefresh(int seconds) { }
        public void destroy() { loaded = false; }
        protected internal override void onAttachedToWindow() { if (loaded) Answer("onADExposure"); }
    }

    [JavaClass("com.qq.e.ads.rewardvideo.RewardVideoAD")]
    class RewardVideoAD : GDTAd
    {
        long expireAt;
        public RewardVideoAD(Activity activity, string appId, string posId, AndroidJavaProxy listener, bool volumeOn) : base(appId, posId, listener) { }
        public void loadAD() { expireAt = SystemClock.elapsedRealtime() + 30 * 60 * 1000; Request("onADLoad", "onError", "onVideoCached"); }
        public bool hasShown() { return shown; }
        public long getExpireTimestamp() { return expireAt; }
        public void showAD()
        {
            if (!loaded || shown) { Answer("onError", new AdError(4014, loaded ? "ad has been shown" : "ad not loaded")); return; }
            shown = true;
            foreach (var m in new[] { "onADShow", "onADExpose", "onReward", "onVideoComplete", "onADClose" }) Answer(m);
        }
    }

    [JavaClass("com.qq.e.ads.interstitial2.UnifiedInterstitialAD")]
    class UnifiedInterstitialAD : GDTAd
    {
        public UnifiedInterstitialAD(Activity activity, string appId, string posId, AndroidJavaProxy listener) : base(appId, posId, listener) { }
        public void loadAD() { Request("onADReceive", "onNoAD", "onVideoCached"); }
        public void show()
        {
            if (!loaded || shown) return;
            shown = true;
            foreach (var m in new[] { "onADOpened", "onADExposure", "onADClosed" }) Answer(m);
        }
        public void showAsPopupWindow() { show(); }
        public void close() { }
    }
}
