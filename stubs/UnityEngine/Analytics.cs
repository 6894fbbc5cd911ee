// Stand-in for Unity Analytics: a service, not rebuilt; each event is written as one log line.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        /// <summary>
        /// Only Ok exists in this stub, so CustomEvent always reports success; Unity's
        /// AnalyticsResult also has failure results such as NotInitialized and TooManyItems.
        /// </summary>
        Ok = 0,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("[Unity Analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in eventData) parts.Add(pair.Key + "=" + pair.Value);
            Debug.Log("[Unity Analytics] " + customEventName + " " + string.Join(", ", parts));
            return AnalyticsResult.Ok;
        }
    }
}
