// Base of the ad tests: ad state is static (mediation, ADController), so each test starts it afresh; the
// GDT stand-in answers on the Android UI thread, so waits step frames in real time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MS.CommonUtils;
using UnityEngine;
using UnityEngine.Advertisements;
using XAds.Mediation;
using XAds.Unity;

public abstract class AdsTest : EngineTest
{
    protected readonly ConcurrentQueue<string> logs = new ConcurrentQueue<string>();

    protected AdsTest()
    {
        ActionExecutorThreadSafe.Initialize();
        foreach (var f in typeof(XAdMediation).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            if (f.GetValue(null) is System.Collections.IList list) list.Clear(); else ((System.Collections.IDictionary)f.GetValue(null)).Clear();
        typeof(ADController).GetField("_initialized", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        typeof(UnityBannerAdapter).GetField("_bannerLoadCompleteSingal", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        Application.logMessageReceived += (text, stack, type) => logs.Enqueue(text);
        Frames(1);
    }

    protected bool Logged(string text) { return logs.Contains(text); }

    /// <summary>Steps frames, letting other threads run, until the condition holds (at most 5 s).</summary>
    protected static bool Wait(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.ElapsedMilliseconds > 5000) return false;
            EngineLoop.Step(1f / 30f);
            Thread.Sleep(1);
        }
        return true;
    }

    protected static T Await<T>(Task<T> task) { Xunit.Assert.True(Wait(() => task.IsCompleted), "task did not complete"); return task.Result; }

    /// <summary>Records what Unity Ads reports to its listeners.</summary>
    protected class AdsEvents : IUnityAdsListener
    {
        public readonly List<string> events = new List<string>();
        public AdsEvents() { Advertisement.AddListener(this); }
        public void OnUnityAdsReady(string placementId) { events.Add("ready " + placementId); }
        public void OnUnityAdsDidError(string message) { events.Add("error " + message); }
        public void OnUnityAdsDidStart(string placementId) { events.Add("start " + placementId); }
        public void OnUnityAdsDidFinish(string placementId, ShowResult showResult) { events.Add("finish " + placementId + " " + showResult); }
    }
}
