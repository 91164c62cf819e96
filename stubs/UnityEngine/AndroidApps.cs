// Stand-in for Android's package manager and alert dialogs, on the Java side of the Android bridge: the package
// manager knows the game itself and the packages a host installs with AndroidDevice.Install; AlertDialog.Builder's
// show() puts the dialog on screen (AndroidDevice.dialog), where a host taps its buttons as a user does.
#pragma warning disable CA2255 // the module initializer hooks the engine's reset
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The device as a host sees it: the packages installed, the dialog on screen.</summary>
    public static class AndroidDevice
    {
        static readonly HashSet<string> installed = new HashSet<string>();
        public static void Install(string package) { lock (installed) installed.Add(package); }
        internal static bool IsInstalled(string package) { lock (installed) return package == Application.identifier || installed.Contains(package); }
        public static AlertDialog dialog { get; internal set; }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() { EngineLoop.ResetHook += () => { lock (installed) installed.Clear(); dialog = null; }; }
    }

    partial class Activity
    {
        public PackageManager getPackageManager() { return new PackageManager(); }
    }

    [JavaClass("android.content.pm.PackageManager")]
    class PackageManager
    {
        public const int GET_ACTIVITIES = 1;
        public class NameNotFoundException : Exception { public NameNotFoundException(string name) : base(name) { } }
        public PackageInfo getPackageInfo(string packageName, int flags)
        {
            if (!AndroidDevice.IsInstalled(packageName)) throw new NameNotFoundException(packageName);
            return new PackageInfo { packageName = packageName };
        }
    }

    [JavaClass("android.content.pm.PackageInfo")]
    class PackageInfo { public string packageName; }

    [JavaClass("android.app.AlertDialog$Builder")]
    class AlertDialogBuilder
    {
        readonly AlertDialog d = new AlertDialog();
        public AlertDialogBuilder(Activity context) { }
        public AlertDialogBuilder setTitle(string title) { d.title = title; return this; }
        public AlertDialogBuilder setMessage(string message) { d.message = message; return this; }
        public AlertDialogBuilder setPositiveButton(string text, AndroidJavaProxy listener) { return Button(AlertDialog.BUTTON_POSITIVE, text, listener); }
        public AlertDialogBuilder setNegativeButton(string text, AndroidJavaProxy listener) { return Button(AlertDialog.BUTTON_NEGATIVE, text, listener); }
        public AlertDialogBuilder setNeutralButton(string text, AndroidJavaProxy listener) { return Button(AlertDialog.BUTTON_NEUTRAL, text, listener); }
        AlertDialogBuilder Button(int which, string text, AndroidJavaProxy listener) { d.buttons[which] = (text, listener); return this; }
        public AlertDialog show() { d.isShowing = true; AndroidDevice.dialog = d; return d; }
    }

    [JavaClass("android.app.AlertDialog")]
    public sealed class AlertDialog
    {
        public const int BUTTON_POSITIVE = -1, BUTTON_NEGATIVE = -2, BUTTON_NEUTRAL = -3;
        internal readonly Dictionary<int, (string text, AndroidJavaProxy listener)> buttons = new Dictionary<int, (string, AndroidJavaProxy)>();
        public string title { get; internal set; }
        public string message { get; internal set; }
        public bool isShowing { get; internal set; }
        public string ButtonText(int which) { return buttons.TryGetValue(which, out var b) ? b.text : null; }
        public void dismiss() { isShowing = false; }

        /// <summary>A tap on a button: its listener hears onClick(dialog, which) on the UI thread, then the dialog closes.</summary>
        public void Tap(int which)
        {
            var listener = buttons[which].listener;
            JavaVM.RunOnUiThread(() => { JavaVM.Callback(listener, "onClick", this, which); dismiss(); });
        }
    }
}
