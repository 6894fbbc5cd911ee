// Stand-in for TalkingData's missions: a service, not rebuilt; each call is one log line.
using UnityEngine;

public class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        Debug.Log("[TalkingData] mission begin " + missionId);
    }

    public static void OnCompleted(string missionId)
    {
        Debug.Log("[TalkingData] mission completed " + missionId);
    }
}
