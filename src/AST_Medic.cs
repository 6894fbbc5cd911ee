/*
 * A healer that ties a beam to the nearest hurt ally and spends power to heal it. FixedUpdate
 * refreshes the target on one timer, and the inherited aim-and-shoot step draws the beam and heals
 * on a second timer, paying one power per heal. Power does not regenerate while the beam is on.
 */
using UnityEngine;

public class AST_Medic : AST_PowerBase
{
    [SerializeField]
    protected LineRenderer TractionLine;

    [SerializeField]
    protected int Time_CheckTarget = 2;

    protected TimerElapsed rtCheckTarget;
    protected ATargetable healthTarget;

    [SerializeField]
    protected int Time_Health = 2;

    protected TimerElapsed rtHealthing;

    public override void Awake()
    {
        base.Awake();

        // Each timer is built from the reciprocal of its per-second setting, so a setting of 2
        // gives 0.5.
        rtCheckTarget = new TimerElapsed(1f / Time_CheckTarget);
        rtHealthing = new TimerElapsed(1f / Time_Health);
    }

    public override void Respawn()
    {
        base.Respawn();

        rtCheckTarget.Reset();
        rtHealthing.Reset();
    }

    /// <summary>
    /// Scans the team for the nearest living ally, other than itself, closer than 3 units and with
    /// a health ratio below 1. Each match narrows the search radius to its distance, and the result
    /// is null when no ally qualifies.
    /// </summary>
    protected ATargetable findClosestHurtAlly()
    {
        Vector3 myLoc = Location;
        
        ATargetable rzTar = null;
        TacticalGroup tGroup = Controller.TeamGroup;

        int agentCount = tGroup.TeamAgents.Count;
        float nearestDist = 3f;
        for (int index = 0; index < agentCount; index++)
        {
            AAgent ally = tGroup.TeamAgents[index].Instigator as AAgent;
            if (this != ally && null != ally && ally.IsAlive)
            {
                float dist = Vector3.Distance(ally.Location, myLoc);
                float healthRatio = ally.Health / ally.MaxHealth;
                if (dist < nearestDist && 1f > healthRatio)
                {
                    rzTar = ally;
                    nearestDist = dist;
                }
            }
        }

        return rzTar;
    }

    public override void FixedUpdate() {
        base.FixedUpdate();
        if (IsAlive) {
            if (rtCheckTarget.IsReady()) {
                healthTarget = findClosestHurtAlly();
            }
        }
    }

    /// <summary>
    /// Replaces the base unlock: it hides the beam and forgets the target instead of stopping fire,
    /// so a new target waits for the next check-timer tick.
    /// </summary>
    protected override void doAimUnlock()
    {
        TractionLine.enabled = false;
        healthTarget = null;
    }

    protected override void doTakeAimAndShoot()
    {
        if(null == healthTarget)
        {
            doAimUnlock();
            return;
        }

        // A running beam holds until power reaches zero, but starting a beam needs more than
        // MinPower.
        if (TractionLine.enabled && 0 == currPower)
        {
            doAimUnlock();
            return;
        }

        if (!TractionLine.enabled && MinPower >= currPower && 0 <= currPower)
        {
            doAimUnlock();
            return;
        }

        // The world XZ offset is written into the line's XY plane, with a fixed z, for its second
        // point.
        Vector3 toTarget = healthTarget.Location - Location;
        Vector3 beamEnd = Vector3.zero;
        beamEnd.x = toTarget.x;
        beamEnd.y = toTarget.z;
        beamEnd.z = -0.5f;

        if (!TractionLine.enabled)
        {
            TractionLine.enabled = true;
        }

        TractionLine.SetPosition(1, beamEnd);
        if(rtHealthing.IsReady())
        {
            Power--;
            healthTarget.ChangeHealth(getAmount());
        }
    }

    protected override bool isEnable_Repower()
    {
        return !TractionLine.enabled;
    }

    #region Property

    protected override int getMaxPower()
    {
        return base.getMaxPower() + 
            (null != ReasearchComp ? ReasearchComp.MedicUpMP : 0);
    }

    protected int getAmount()
    {
        // Each heal tick restores 2 plus the medic upgrade.
        return 2 + 
            (null != ReasearchComp ? ReasearchComp.MedicUpAmount : 0);
    }

    protected override int getRegenAmount()
    {
        return base.getRegenAmount() +
            (null != ReasearchComp ? ReasearchComp.MedicUpRegen : 0);
    }

    #endregion
} // class
