// Stand-in for UnityEngine.Analytics: CustomEvent sends nothing anywhere; it records each event (name and
// parameters, readable by tests through Analytics.sentEvents) and answers Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        /// <summary>Stand-in: the events recorded, oldest first (cleared by EngineLoop.Reset).</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sentEvents =
            new List<KeyValuePair<string, IDictionary<string, object>>>();

        static Analytics()
        {
            EngineLoop.Resetting += () => sentEvents.Clear();
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            sentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName,
                new Dictionary<string, object>(eventData ?? new Dictionary<string, object>())));
            return AnalyticsResult.Ok;
        }
    }
}
