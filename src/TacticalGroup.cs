using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A team's agents, its leader (always first in TeamAgents, so it takes the first formation slot)
/// and the enemy targets its detection trigger sees.
/// </summary>
public class TacticalGroup
{
    public delegate void ENotify_Agent(TacticalAgent aAgent, int index);
    public delegate void ENotify_Leader(TacticalAgent oldAgent, TacticalAgent newAgent);
    public event ENotify_Agent OnNotify_AddAgent;
    public event ENotify_Agent OnNotify_RemoveAgent;
    public event ENotify_Leader OnNotify_ChangedLeader;

    public List<TacticalAgent> TeamAgents = new List<TacticalAgent>();
    protected List<ATargetable> allTargets = new List<ATargetable>();

    public TacticalGroup(int teamID)
    {
        TeamID = teamID;
    }

    public int TeamID { get; protected set; }
    public TacticalAgent Leader { get; protected set; }
    public int AgentCount { get { return TeamAgents.Count; } }

    public TacticalAgent AddAgent(Transform agent)
    {
        ACharacter aChar = agent.GetComponent<ACharacter>();
        TacticalAgent tAgent = new TacticalAgent();
        tAgent.Instigator = aChar;
        tAgent.TeamID = TeamID;
        tAgent.TeamRating = (null != aChar) ? aChar.TeamRating : 0;
        TeamAgents.Add(tAgent);
        if (null != OnNotify_AddAgent) OnNotify_AddAgent(tAgent, TeamAgents.Count - 1);
        return tAgent;
    }

    public void RemoveAgent(Transform agent)
    {
        int index = findAgent(agent);
        if (0 > index) return;

        TacticalAgent tAgent = TeamAgents[index];
        TeamAgents.RemoveAt(index);
        if (null != OnNotify_RemoveAgent) OnNotify_RemoveAgent(tAgent, index);

        if (tAgent == Leader) CalcTeamLeader();
    }

    /// <summary>
    /// The agent of the highest rating leads; on a tie the one added first.
    /// </summary>
    public void CalcTeamLeader()
    {
        TacticalAgent best = null;
        foreach (TacticalAgent tAgent in TeamAgents)
        {
            if (null == best || best.TeamRating < tAgent.TeamRating) best = tAgent;
        }
        doChangeLeader(best);
    }

    public void SetLeaderAgent(Transform agent)
    {
        int index = findAgent(agent);
        if (0 <= index) doChangeLeader(TeamAgents[index]);
    }

    public Vector3 CenterPosition()
    {
        Vector3 sum = Vector3.zero;
        if (0 == TeamAgents.Count) return sum;

        foreach (TacticalAgent tAgent in TeamAgents)
        {
            sum += tAgent.Instigator.Location;
        }
        return sum / TeamAgents.Count;
    }

    public int GetAgentCount(int unitID)
    {
        int count = 0;
        foreach (TacticalAgent tAgent in TeamAgents)
        {
            // A hero shares its soldiers' ID but is not one of them (trades count and take soldiers).
            AAgent aAgent = tAgent.Instigator as AAgent;
            if (unitID == tAgent.Instigator.AvatarID && (null == aAgent || !aAgent.IsHero)) count++;
        }
        return count;
    }

    public void AddTarget(ATargetable target)
    {
        if (!allTargets.Contains(target)) allTargets.Add(target);
    }

    public void RemoveTarget(ATargetable target)
    {
        allTargets.Remove(target);
    }

    /// <summary>
    /// Gives agent index the nearest seen target that it may shoot, or none.
    /// </summary>
    public void FindAttackTarget(int index)
    {
        TacticalAgent tAgent = TeamAgents[index];
        ACharacter self = tAgent.Instigator;

        // Destroyed objects compare equal to null.
        allTargets.RemoveAll(t => null == t);

        ATargetable best = null;
        float bestDist = float.MaxValue;
        foreach (ATargetable target in allTargets)
        {
            if (!target.bCanBeDamaged || !self.ValidTarget(target)) continue;

            float dist = (target.Location - self.Location).SizeSquared2D();
            if (dist < bestDist)
            {
                bestDist = dist;
                best = target;
            }
        }
        tAgent.AttackTarget = best;
    }

    protected int findAgent(Transform agent)
    {
        for (int i = 0; i < TeamAgents.Count; i++)
        {
            ACharacter aChar = TeamAgents[i].Instigator;
            if (null != aChar && aChar.transform == agent) return i;
        }
        return -1;
    }

    protected void doChangeLeader(TacticalAgent newLeader)
    {
        TacticalAgent oldLeader = Leader;
        Leader = newLeader;
        if (null != newLeader)
        {
            TeamAgents.Remove(newLeader);
            TeamAgents.Insert(0, newLeader);
        }
        if (oldLeader != newLeader && null != OnNotify_ChangedLeader) OnNotify_ChangedLeader(oldLeader, newLeader);
    }
}
