/*
 * Extension helpers: GetStack finds the nearest UIStack on the object or its parents, and Log
 * prefixes messages with the object name and game time.
 */
using UnityEngine;
namespace SelleNix.UI
{
    public static class SharpUIExtension
    {
        public static UIStack GetStack(this MonoBehaviour mono)
        {
            return mono.GetComponentInParent<UIStack>();
        }

        public static void Log(this MonoBehaviour mono, string message)
        {
            Debug.LogFormat("[{0}][{1}]{2}", mono.name, Time.time, message);
        }
    }
}
