// Stand-in for the Umeng analytics SDK: a service, not rebuilt; each call is one log line.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Debug.Log("[Umeng] start " + appKey + " " + channelId);
        }

        public static void SetCheckDevice(bool value)
        {
            Debug.Log("[Umeng] check device " + value);
        }

        public static void Event(string eventId)
        {
            Debug.Log("[Umeng] event " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Debug.Log("[Umeng] event " + eventId + " " + label);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> pair in attributes) parts.Add(pair.Key + "=" + pair.Value);
            Debug.Log("[Umeng] event " + eventId + " " + string.Join(", ", parts));
        }

        public static void onResume(string appKey, string channelId)
        {
            Debug.Log("[Umeng] resume");
        }

        public static void onPause()
        {
            Debug.Log("[Umeng] pause");
        }

        public static void onKillProcess()
        {
            Debug.Log("[Umeng] kill process");
        }
    }
}
