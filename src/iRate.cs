/*
 * Handles the store-rating prompt. iRate forwards prompting, the should-prompt check, the
 * thresholds and the launch flag to iRateAndroid. iRateAndroid loads localized dialog text once in its static
 * constructor and keeps its counters in PlayerPrefs. It shows a native Android AlertDialog over
 * JNI, and ButtonCallback routes each button press back into C#. iRateiOS wraps native functions
 * that are linked into the iOS build.
 */
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class iRate
{
    /// <summary>
    /// Always goes to the Android implementation, whatever the platform.
    /// </summary>
    public static void PromptForRating()
    {
        iRateAndroid.PromptForRating();
    }

    public static bool shouldPromptForRating
    {
        get { return iRateAndroid.shouldPromptForRating; }
    }

    public static int daysUntilPrompt
    {
        set
        {
            iRateAndroid.daysUntilPrompt = value;
        }
    }

    public static int usesUntilPrompt
    {
        set
        {
            iRateAndroid.usesUntilPrompt = value;
        }
    }

    public static string rateUrl
    {
        set
        {
        }
    }

    public static bool promptAtLaunch
    {
        set
        {
            iRateAndroid.promptAtLaunch = value;
        }
    }
}

/// <summary>
/// All persistent state is kept under PlayerPrefs keys that start with "iRate_", so it survives
/// restarts and is wiped by PlayerPrefs.DeleteAll.
/// </summary>
public class iRateAndroid
{
    /// <summary>
    /// Wraps android.app.AlertDialog.Builder: set the write-only properties, then call Show.
    /// </summary>
    public class NativeDialog
    {
        private string _title;
        private string _message;

        //positive
        private string _positiveLabel;
        private Action _positiveAction;

        //negative
        private string _negativeLabel;
        private Action _negativeAction;

        //neutral
        private string _neutralLabel;
        private Action _neutralAction;

        //no buttonlabel should be null
        public string message { set { _message = value; } }

        public string title { set { _title = value; } }

        //positive button
        public string positiveLabel { set { _positiveLabel = value; } }
        public Action positiveAction { set { _positiveAction = value; } }

        //negative button
        public string negativeLabel { set { _negativeLabel = value; } }
        public Action negativeAction { set { _negativeAction = value; } }

        //neutral button
        public string neutralLabel { set { _neutralLabel = value; } }
        public Action neutralAction { set { _neutralAction = value; } }

        public void Show()
        {

            using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject dialog = new AndroidJavaObject("android.app.AlertDialog$Builder", jo);

                if (_title != null)
                    dialog.Call<AndroidJavaObject>("setTitle", _title);

                if (_message != null)
                    dialog.Call<AndroidJavaObject>("setMessage", _message);

                // All three buttons are always added. A null label becomes an empty string, and a
                // null action gives a button whose click runs no C# code.
                dialog.Call<AndroidJavaObject>("setPositiveButton", _positiveLabel == null ? "" : _positiveLabel, new ButtonCallback(_positiveAction));
                dialog.Call<AndroidJavaObject>("setNegativeButton", _negativeLabel == null ? "" : _negativeLabel, new ButtonCallback(_negativeAction));
                dialog.Call<AndroidJavaObject>("setNeutralButton", _neutralLabel == null ? "" : _neutralLabel, new ButtonCallback(_neutralAction));
                dialog.Call<AndroidJavaObject>("show");
            }
        }
    }

    /// <summary>
    /// Implements DialogInterface.OnClickListener through AndroidJavaProxy so that a Java click
    /// reaches a C# Action.
    /// </summary>
    public class ButtonCallback : AndroidJavaProxy
    {

        private Action _onClick;

        public ButtonCallback(Action pOnClick) : base("android.content.DialogInterface$OnClickListener")
        {
            _onClick = pOnClick;
        }


        /// <summary>
        /// Java calls this method by name, so it must keep the name onClick and this signature. The
        /// button index in arg is ignored.
        /// </summary>
        public void onClick(AndroidJavaObject dialog, int arg)
        {
            if (_onClick != null)
                _onClick();
        }
    }

    public static string rateUrl
    {
        get
        {
            return PlayerPrefs.GetString("iRate_rateUrl");
        }

        set
        {
            PlayerPrefs.SetString("iRate_rateUrl", value);
        }
    }
    private static System.Collections.Generic.Dictionary<string, string> _dict = new System.Collections.Generic.Dictionary<string, string>();

    /// <summary>
    /// Runs once per process, the first time any iRateAndroid member is touched, for example when
    /// ApplicationView.Awake sets iRate.promptAtLaunch.
    /// </summary>
    static iRateAndroid()
    {
        // Loads Resources/<system language name>/Localizable, for example French/Localizable, and
        // falls back to the English file.
        UnityEngine.TextAsset asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(Application.systemLanguage.ToString() + "/Localizable");
        if (asset == null)
        {
            asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("English/Localizable");
        }
        // Splitting on both CR and LF with empty entries dropped gives one entry per line for
        // either line-ending style.
        var lines = asset.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        var dict = new System.Collections.Generic.Dictionary<string, string>();

        foreach (var line in lines)
        {
            // A line must hold two quoted strings: the first is the key and the second the value.
            // "iRateRateButton" = "Rate It Now"; gives the key iRateRateButton and the value Rate
            // It Now. Lines with fewer than two quoted strings are skipped.
            var match = new System.Text.RegularExpressions.Regex("\"([\\s\\S].*?)\"").Match(line);
            if (match.Success)
            {
                string key = match.Groups[1].Value;
                match = match.NextMatch();
                if (match.Success)
                {
                    var value = match.Groups[1].Value;
                    // Keys must be unique, because Add throws on a repeat and that aborts the
                    // static constructor.
                    dict.Add(key, value);
                }
            }
        }
        // _dict and dict are the same object, so the replacements below still reach _dict.
        _dict = dict;

        // In these three messages, %@ is replaced by Application.productName.
        if (dict.ContainsKey("iRateMessageTitle"))
        {
            dict["iRateMessageTitle"] = dict["iRateMessageTitle"].Replace("%@", Application.productName);
        }

        if (dict.ContainsKey("iRateAppMessage"))
        {
            dict["iRateAppMessage"] = dict["iRateAppMessage"].Replace("%@", Application.productName);
        }

        if (dict.ContainsKey("iRateGameMessage"))
        {
            dict["iRateGameMessage"] = dict["iRateGameMessage"].Replace("%@", Application.productName);
        }

        // Counts one use per process that touches this class. PromptForRating resets the count to
        // 0.
        uses++;
    }

    /// <summary>
    /// Rate and Cancel both set neverRemind, and Rate also opens the Play Store page for
    /// Application.identifier. Remind changes nothing, so the prompt can return once the thresholds
    /// are met again.
    /// </summary>
    public static void PromptForRating()
    {
        try
        {
            (new NativeDialog
            {
                title = _dict["iRateMessageTitle"],
                message = _dict["iRateGameMessage"],
                positiveLabel = _dict["iRateRateButton"],
                negativeLabel = _dict["iRateCancelButton"],
                neutralLabel = _dict["iRateRemindButton"],
                positiveAction = delegate {
                    neverRemind = true;
                    Application.OpenURL("market://details?id=" + Application.identifier);
                },
                negativeAction = delegate
                {
                    neverRemind = true;
                },
                neutralAction = delegate
                {
                    //do nothing
                },
            }).Show();

            // Reached only if every lookup and Show succeeded. Restarts both the day count and the
            // use count.
            promptDate = System.DateTime.Now;
            uses = 0;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    #region Static
    public static bool promptAtLaunch
    {
        get
        {
            return PlayerPrefs.GetInt("iRate_promptAtLaunch") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("iRate_promptAtLaunch", value ? 1 : 0);
        }
    }

    /// <summary>
    /// True only if neither Rate nor Cancel has been chosen, passDays is at least daysUntilPrompt
    /// and uses is at least usesUntilPrompt. For example, with thresholds 1 and 2, a prompt 30
    /// hours ago (passDays 1) and uses 2, the result is true; with uses 1 it is false.
    /// </summary>
    public static bool shouldPromptForRating
    {
        get
        {
            if (neverRemind)
            {
                return false;
            }

            if (passDays < daysUntilPrompt)
            {
                return false;
            }
            if (uses < usesUntilPrompt)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// GetInt returns 0 for a missing key, so a threshold that was never stored never blocks the
    /// prompt.
    /// </summary>
    public static int daysUntilPrompt
    {
        get
        {
			return PlayerPrefs.GetInt("iRate_daysUntilPrompt");
        }
        set
        {
			PlayerPrefs.SetInt("iRate_daysUntilPrompt", value);
        }
    }

    public static int usesUntilPrompt
    {
        get
        {
			return PlayerPrefs.GetInt("iRate_usesUntilPrompt");
        }
        set
        {
			PlayerPrefs.SetInt("iRate_usesUntilPrompt", value);
        }
    }

    static bool neverRemind
    {
        get
        {
			return PlayerPrefs.GetInt("iRate_neverRemind") == 1;
        }
        set
        {
			PlayerPrefs.SetInt("iRate_neverRemind", value ? 1 : 0);
        }
    }

    static System.DateTime promptDate
    {
        get
        {
            try
            {
                return System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("iRate_promptDate")));
            }
            catch (System.Exception)
            {
                // A missing or unparsable value gives MinValue, so before the first prompt
                // passDays is very large and the day check passes.
                return System.DateTime.MinValue;
            }
        }
        set
        {
			PlayerPrefs.SetString("iRate_promptDate", value.ToBinary().ToString());
        }
    }

    static int passDays
    {
        get
        {
            // The cast truncates: 47 hours is 1.96 days and counts as 1.
            return (int)(System.DateTime.Now-promptDate).TotalDays;
        }
    }

    static int uses
    {
        get
        {
			return PlayerPrefs.GetInt("iRate_uses");
        }
        set
        {
			PlayerPrefs.SetInt("iRate_uses", value);
        }
    }

    #endregion
}

public class iRateiOS
{
    /// <summary>
    /// "__Internal" binds to functions statically linked into the iOS app, so these calls resolve
    /// only in an iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void unity_iRate_promptForRating();

    [DllImport("__Internal")]
    private static extern bool unity_iRate_shouldPromptForRating();

    [DllImport("__Internal")]
    private static extern void unity_iRate_setDaysUntilPrompt(int daysUntilPromomt);

    [DllImport("__Internal")]
    private static extern void unity_iRate_setUsesUntilPrompt(int usesUntilPromot);

    [DllImport("__Internal")]
    private static extern void unity_iRate_setRateUrl(string url);

    [DllImport("__Internal")]
    private static extern void unity_iRate_setPromptAtLaunch(bool value);

    public static void PromptForRating()
    {
        unity_iRate_promptForRating();
    }

    public static bool promptAtLaunch
    {
        set
        {
            unity_iRate_setPromptAtLaunch(value);
        }
    }

    public static bool shouldPromptForRating
    {
        get { return unity_iRate_shouldPromptForRating(); }
    }

    public static int daysUntilPrompt
    {
        set
        {
            unity_iRate_setDaysUntilPrompt(value);
        }
    }

    public static int usesUntilPrompt
    {
        set
        {
            unity_iRate_setUsesUntilPrompt(value);
        }
    }

    public static string rateUrl
    {
        set
        {
            unity_iRate_setRateUrl(value);
        }
    }

    /// <summary>
    /// Appends the numeric ID after the "id" prefix, so 123456 makes the URL end in id123456.
    /// </summary>
    public static string GetAppstoreURL(int appID)
    {
        return string.Format("https://itunes.apple.com/app/id{0}", appID);
    }
    public static int appID
    {
        set
        {
            rateUrl = GetAppstoreURL(value);
        }
    }
}
