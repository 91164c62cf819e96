/*
 * Logs through Unity's Debug only while isLogEnable is set, which starts as Debug.isDebugBuild.
 */
using UnityEngine;

namespace XAds.Mediation
{
    public static class LogUtil
    {
        public static bool isLogEnable = Debug.isDebugBuild;

        public static void LogFormat(string format, params object[] args)
        {
            if (isLogEnable)
            {
                Debug.LogFormat(format, args);
            }
        }
    }
}
