// Stand-in for the TalkingData game analytics SDK: a service, not rebuilt; each call is one log
// line.
using System.Collections.Generic;
using UnityEngine;

public class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("[TalkingData] start " + appId + " " + channelId);
    }

    public static void OnEnd()
    {
        Debug.Log("[TalkingData] end");
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        List<string> parts = new List<string>();
        if (null != parameters)
        {
            foreach (KeyValuePair<string, object> pair in parameters) parts.Add(pair.Key + "=" + pair.Value);
        }
        Debug.Log("[TalkingData] event " + actionId + (0 < parts.Count ? " " + string.Join(", ", parts) : ""));
    }

    /// <summary>This machine's name stands for the device id.</summary>
    public static string GetDeviceId()
    {
        return System.Environment.MachineName;
    }
}
