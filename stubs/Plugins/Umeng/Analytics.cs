// Stand-in for the Umeng analytics SDK (Umeng's native plugin, not available here): started with an
// app key and channel, it keeps every event in order instead of sending it.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static string appKey { get; private set; }
        public static string channelId { get; private set; }
        /// <summary>Every event, in order: its name and attributes.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Analytics.appKey = appKey;
            Analytics.channelId = channelId;
        }

        public static void Event(string eventId)
        {
            Event(eventId, new Dictionary<string, string>());
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventId, new Dictionary<string, string>(attributes)));
        }

        /// <summary>The device's identity as the SDK reports it for registering a test device.</summary>
        public static string GetTestDeviceInfo()
        {
            return "{\"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\",\"model\":\"" + SystemInfo.deviceModel + "\"}";
        }
    }
}
