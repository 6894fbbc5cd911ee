using UnityEngine;
using System.Collections.Generic;

// Skeleton: finished under issue 4.
public class TacticalGroup
{
    public delegate void ENotify_Agent(TacticalAgent aAgent, int index);
    public delegate void ENotify_Leader(TacticalAgent oldAgent, TacticalAgent newAgent);
    public event ENotify_Agent OnNotify_AddAgent;
    public event ENotify_Agent OnNotify_RemoveAgent;
    public event ENotify_Leader OnNotify_ChangedLeader;

    public List<TacticalAgent> TeamAgents = new List<TacticalAgent>();

    public TacticalGroup(int teamID)
    {
    }

    public int AgentCount { get { return TeamAgents.Count; } }

    public TacticalAgent AddAgent(Transform agent)
    {
        return null;
    }

    public void RemoveAgent(Transform agent)
    {
    }

    public void CalcTeamLeader()
    {
    }

    public void SetLeaderAgent(Transform agent)
    {
    }

    public Vector3 CenterPosition()
    {
        return Vector3.zero;
    }

    public int GetAgentCount(int unitID)
    {
        return 0;
    }

    public void AddTarget(ATargetable target)
    {
    }

    public void RemoveTarget(ATargetable target)
    {
    }

    public void FindAttackTarget(int index)
    {
    }
}
