/*
 * Root component for the app shell. After the first scene loads, a static initializer starts Umeng
 * and forwards error, exception and assert logs to it. Awake fits the canvas to the screen, loads
 * the default localization module once and sets the rating options. Start counts a play and shows
 * the banner. The back key pops the main stack or quits the app, and OnDestroy saves PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Umeng;
using ULocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SelleNix.UI;
using XAds.Admob;
using XAds.Mediation;

public class ApplicationView : MonoBehaviour
{
    public Font defaultFont;

    /// <summary>
    /// Strips the extension and loads from Resources/StringRes, so "Chinese.csv" becomes
    /// StringRes/Chinese; a path with no extension is used whole.
    /// </summary>
    private static TextAsset LoadLocalization(string path)
    {
        int extLenght = Path.GetExtension(path).Length;
        return Resources.Load<TextAsset>("StringRes/" + path.Substring(0,path.Length - extLenght));
    }

    [RuntimeInitializeOnLoadMethod]
    static  void Initialize()
    {
        var channelID = AppChannel.channelID;

        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", AppChannel.channelID);
        Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.ScriptOnly);
        Application.logMessageReceived += (condition, stackTrace, type) => {
            // Each report is an "Error" event that carries the message and the stack trace.
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                var eventId = "Error";
                // 用来定位崩溃
                var extraDict = new Dictionary<string, string>();
                extraDict.Add("reason", condition);
                extraDict.Add("stack", stackTrace);
                Umeng.Analytics.Event(eventId, extraDict);
            }
        };

        Debug.LogFormat("Start Umeng,channelID = {0},deviceInfo = {1}", channelID, Umeng.Analytics.GetTestDeviceInfo());
    }

    void Awake()
    {
        var canvasScaler = GetComponent<CanvasScaler>();

        var referenceResolution = canvasScaler.referenceResolution;

        // Matches width when the screen is narrower than the reference aspect, and height
        // otherwise. With a 1080x1920 reference (0.5625), a 1080x2340 screen (0.46) matches width.
        if (Screen.width * 1.0f / Screen.height < referenceResolution.x / referenceResolution.y)
        {
            canvasScaler.matchWidthOrHeight = 0;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 1;
        }

        // The guard stops a second load when this component is created again.
        if (!Localize.ExistModule("default"))
        {
            string defaultLan = Application.systemLanguage.ToString();

            Localize.Load("default", "csv", defaultLan,
                new string[] { defaultLan + "_Auto", SystemLanguage.English.ToString() },
                LoadLocalization,
                new System.Collections.Generic.Dictionary<string, string>()
                {
                    {SystemLanguage.ChineseSimplified.ToString(),SystemLanguage.Chinese.ToString()},
                    {SystemLanguage.ChineseTraditional.ToString(),SystemLanguage.Chinese.ToString()},
                    {SystemLanguage.Japanese.ToString(),SystemLanguage.Chinese.ToString()},
                    {SystemLanguage.Korean.ToString(),SystemLanguage.Chinese.ToString()}
                }
            );
        }

        iRate.promptAtLaunch = false;
        iRate.daysUntilPrompt = 1;
        iRate.usesUntilPrompt = 2;
    }

    void Start()
    {
        UserData.playCount++;

        ShowBanner();
    }

    public void ShowBanner()
    {
        ADController.ShowBanner();
    }

    public void HideBanner()
    {
        ADController.HideBanner();
    }

    void OnDestroy()
    {
        // Flushes the PlayerPrefs written during the session, including the rating counters.
        PlayerPrefs.Save();
    }

    void LoginGameCenter()
    {
    }

    [ContextMenu("ClearPref")]
    public void ClearPref()
    {
        PlayerPrefs.DeleteAll();
    }

    static bool _inited = false;

    public static bool enableKeyback = true;

    void Update()
    {
        // On Android the back key arrives as Escape. With no main stack nothing happens; with no
        // current view, or MenuPanel on top, the app quits; otherwise the top view is popped.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 返回键被按下.

            var mainUIStack = UIStack.Find("main");

            if (mainUIStack == null)
                return;

            if (!mainUIStack.hasCurrentView)
            {
                Application.Quit();
                return;
            }

            if (mainUIStack.currentView.name == "MenuPanel")
            {
                Application.Quit();
                return;
            }
            mainUIStack.PopView();
        }
    }
}
