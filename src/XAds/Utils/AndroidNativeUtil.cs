/*
 * Android helpers built on Unity's JNI bridge. activity fetches UnityPlayer.currentActivity on
 * every access. rootView looks up the android.R.id.content view through that activity.
 * RunOnUiThread wraps a C# action in an AndroidJavaRunnable and posts it to the activity's UI
 * thread.
 */
using System;
using UnityEngine;

namespace XAds.Utils
{
    public static class AndroidNativeUtil
    {
        /// <summary>The Unity player's Activity.</summary>
        public static AndroidJavaObject activity
        {
            get
            {
                // Only the class handle is disposed here; the returned activity object is left to
                // the caller.
                using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    return player.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
        }

        /// <summary>The activity's content view (android.R.id.content), where native views are added.</summary>
        public static AndroidJavaObject rootView
        {
            get
            {
                using (var ids = new AndroidJavaClass("android.R$id"))
                {
                    return activity.Call<AndroidJavaObject>("findViewById", ids.GetStatic<int>("content"));
                }
            }
        }

        public static void RunOnUiThread(Action action)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => action()));
        }
    }
}
