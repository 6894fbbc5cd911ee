// Stand-in for TalkingData's account: a service, not rebuilt; each call is one log line.
using UnityEngine;

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("[TalkingData] account " + accountId);
        return new TDGAAccount();
    }
}
