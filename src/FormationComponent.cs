using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a controller's squad in formation: each agent gets its slot as its move goal, and the
/// agents walk there on their own. When agents join or leave, the slots are dealt again.
/// </summary>
public class FormationComponent : BaseComponent
{
    public TacticalFormation tacticalFormation = new TacticalFormation();
    protected List<EFORMATION> learnedFormations = new List<EFORMATION>();
    protected bool hasDestination;

    public EFORMATION tfCurrent { get { return tacticalFormation.Formation; } }

    public override void Respawn()
    {
        learnedFormations.Clear();
        tacticalFormation.GesturePoints = null;
        hasDestination = false;
    }

    public override void DeattachFrom()
    {
        SetGroup(null);
        base.DeattachFrom();
    }

    public void LearnAllFormation()
    {
        foreach (EFORMATION fmt in System.Enum.GetValues(typeof(EFORMATION)))
        {
            if (!learnedFormations.Contains(fmt)) learnedFormations.Add(fmt);
        }
    }

    public void SetGroup(TacticalGroup group)
    {
        TacticalGroup oldGroup = tacticalFormation.Group;
        if (null != oldGroup)
        {
            oldGroup.OnNotify_AddAgent -= onNotify_GroupChanged;
            oldGroup.OnNotify_RemoveAgent -= onNotify_GroupChanged;
        }
        tacticalFormation.Group = group;
        if (null != group)
        {
            group.OnNotify_AddAgent += onNotify_GroupChanged;
            group.OnNotify_RemoveAgent += onNotify_GroupChanged;
        }
    }

    /// <summary>
    /// Only a learned formation is taken.
    /// </summary>
    public void SetFormation(EFORMATION fmt)
    {
        if (learnedFormations.Contains(fmt)) tacticalFormation.Formation = fmt;
    }

    public void MoveToDestination(Vector3 destination)
    {
        tacticalFormation.Destination = destination;
        hasDestination = true;
        doAssignSlots();
    }

    /// <summary>
    /// Places every agent on its slot at once.
    /// </summary>
    public void ForceToPosition(Vector3 destination)
    {
        tacticalFormation.Destination = destination;
        hasDestination = true;
        TacticalGroup group = tacticalFormation.Group;
        if (null == group) return;

        for (int i = 0; i < group.AgentCount; i++)
        {
            TacticalAgent tAgent = group.TeamAgents[i];
            tAgent.Instigator.StopMovement();
            tAgent.Instigator.Location = tacticalFormation.SlotPosition(i);
            tAgent.ClearDestination();
        }
    }

    /// <summary>
    /// points are the drawn line relative to its first point, which is the destination.
    /// </summary>
    public void GestureToDestination(List<Vector3> points, Vector3 destination)
    {
        tacticalFormation.GesturePoints = points;
        MoveToDestination(destination);
    }

    protected void doAssignSlots()
    {
        TacticalGroup group = tacticalFormation.Group;
        if (null == group) return;

        for (int i = 0; i < group.AgentCount; i++)
        {
            group.TeamAgents[i].SetDestination(tacticalFormation.SlotPosition(i));
        }
    }

    protected void onNotify_GroupChanged(TacticalAgent aAgent, int index)
    {
        if (hasDestination) doAssignSlots();
    }
}
