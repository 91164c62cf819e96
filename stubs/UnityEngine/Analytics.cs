// Stand-in for UnityEngine.Analytics (Unity Analytics, a service not available here): events are recorded in
// Analytics.events, in order, instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, InvalidData }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, object>> events = new List<KeyValuePair<string, object>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, object>(customEventName, new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            events.Add(new KeyValuePair<string, object>("Transaction", productId + " " + amount + " " + currency));
            return AnalyticsResult.Ok;
        }
    }
}
