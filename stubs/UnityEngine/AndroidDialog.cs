// Stand-in for Android's android.app.AlertDialog$Builder (the native dialog of the rating prompt): show() puts the
// dialog, its title, message and labelled buttons with their listeners, on the activity's screen.
using System.Collections.Generic;

namespace UnityEngine
{
    [JavaClass("android.app.AlertDialog$Builder")]
    class AlertDialogBuilder
    {
        readonly Activity activity;
        internal string title, message;
        internal readonly Dictionary<int, (string label, AndroidJavaProxy listener)> buttons = new Dictionary<int, (string, AndroidJavaProxy)>();
        public AlertDialogBuilder(Activity activity) { this.activity = activity; }
        public AlertDialogBuilder setTitle(string text) { title = text; return this; }
        public AlertDialogBuilder setMessage(string text) { message = text; return this; }
        public AlertDialogBuilder setPositiveButton(string label, AndroidJavaProxy listener) { buttons[-1] = (label, listener); return this; }
        public AlertDialogBuilder setNegativeButton(string label, AndroidJavaProxy listener) { buttons[-2] = (label, listener); return this; }
        public AlertDialogBuilder setNeutralButton(string label, AndroidJavaProxy listener) { buttons[-3] = (label, listener); return this; }
        public void show() { lock (activity.dialogs) activity.dialogs.Add(this); }
    }

    partial class Activity
    {
        internal readonly List<AlertDialogBuilder> dialogs = new List<AlertDialogBuilder>();
    }
}
