/*
 * A capturable building that recruits soldiers for whichever controller occupies it. A child
 * Trigger_DetectForces reports occupation, loss and conflict, and occupation recolors the
 * building. While the occupant is valid, FixedUpdate spawns a unit every RecruitTime seconds at
 * rotating spawn points, counting CurrRecruitCount down. When recruiting can no longer continue,
 * the barrack regenerates one unit of stock every RegenerationTime seconds until full, then
 * returns to recruiting. NeedRecruit and NeedRegen mark the two phases, and the Elapse fields hold
 * the time each phase next acts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ABarrack : Targetable
{
    [SerializeField]
    protected List<SpriteRenderer> AllBodys;

    [SerializeField]
    protected Trigger_DetectForces Influence;

    [SerializeField]
    protected Transform RecruitTrans;

    [SerializeField]
    protected int MaxRecruitCount = 5;

    /// <summary>
    /// Remaining stock of units; Respawn refills it to MaxRecruitCount.
    /// </summary>
    [SerializeField]
    protected int CurrRecruitCount = 5;

    [SerializeField]
    protected float RecruitTime = 1f;

    [SerializeField]
    protected bool EnableRegen = true;

    [SerializeField]
    protected float RegenerationTime = 10f;

    [SerializeField]
    protected HUDPowerBar RecruitPower;


    protected AIController Controller;

    /// <summary>
    /// Filled in Awake from the children of RecruitTrans, in child order.
    /// </summary>
    protected List<Transform> RecruitAllTrans;

    [SerializeField]
    protected int RecruitID;

    /// <summary>
    /// Set by the trigger's conflict notice. While true, isValidOccupied is false and recruiting
    /// pauses; it is cleared on any occupation change.
    /// </summary>
    protected bool isRecruitConflicting;

    protected bool NeedRecruit;
    protected float RecruitElapse;

    protected bool NeedRegen;
    protected float RegenerationElapse;


    /// <summary>
    /// -1 together with white marks the barrack as unowned.
    /// </summary>
    protected int TeamID = -1;  // Default
    protected Color TeamColor = Color.white;

    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (null == Influence)
        {
            // Falls back to a child trigger when none is assigned; without one, the barrack never
            // receives occupation events.
            Influence = GetComponentInChildren<Trigger_DetectForces>();
        }

        if (null != Influence)
        {
            Influence.OnNotify_ByOccupied += onNotify_ByOccupied;
            Influence.OnNotify_LostOccupied += onNotify_LostOccupied;
            Influence.OnNotify_Conflicting += onNotify_Conflicting;
        }

        RecruitAllTrans = new List<Transform>();
        for (int count = RecruitTrans.childCount,
             index = 0; index < count; index++)
        {
            RecruitAllTrans.Add(RecruitTrans.GetChild(index));
        }
    }

    public void Start()
    {
        Respawn();
    }

    /// <summary>
    /// Refills stock and idles both phases; the power bar is updated, then hidden until someone
    /// occupies the barrack.
    /// </summary>
    public override void Respawn()
    {
        CurrRecruitCount = MaxRecruitCount;
        NeedRecruit = false;
        NeedRegen = false;
        doRecruitUpdate();

        RecruitPower.gameObject.SetActive(false);
    }

    /// <summary>
    /// EveryTick
    /// </summary>
    public void FixedUpdate()
    {
        // Unlike recruiting, regeneration runs whether or not the barrack is occupied.
        if (isValidOccupied())
        {
            doRecruitUnit();
        }

        if (NeedRegen)
        {
            doRegenUnit();
        }
    }

    /// <summary>
    /// 工厂用
    /// </summary>
    public void SetForceEnableLost(bool isEnable)
    {
        if (null != Influence)
        {
            Influence.EnableLost = isEnable;
        }
    }

    /// <summary>
    /// Operate
    /// </summary>
    public void SetTeamInfo(int tID, Color tCR)
    {
        TeamID = tID;
        TeamColor = tCR;

        foreach (SpriteRenderer item in AllBodys)
        {
            TweenColor.Begin(item.gameObject, 0.6f, tCR);
        }
    }

    /// <summary>
    /// A repeat occupation by the same controller changes nothing. A new controller first releases
    /// the previous occupant. If the new controller is at its troop limit, the barrack stays
    /// neutral and a robot controller is told it is finished; otherwise recruiting starts, with the
    /// first unit due RecruitTime seconds later.
    /// </summary>
    public void ByOccupied(AIController aiCtl)
    {
        if (null != aiCtl)
        {
            isRecruitConflicting = false;
            if (Controller != aiCtl)
            {
                LostOccupied();

                Controller = aiCtl;
                AIPlayer pCtrl = aiCtl as AIPlayer;
                if (null != pCtrl)
                {
                    pCtrl.NotifyBarrack_Enter(this);
                }

                if (Controller.IsUpperLimit_Troops)
                {
                    SetTeamInfo(-1, Color.white);
                    RecruitPower.gameObject.SetActive(false);

                    AIRobot rbt = Controller as AIRobot;
                    if (null != rbt)
                    {
                        rbt.NotifyBarrack_Finished(this);
                    }
                }
                else
                {
                    NeedRecruit = true;
                    RecruitElapse = Time.time + RecruitTime;

                    RecruitPower.gameObject.SetActive(true);
                    SetTeamInfo(aiCtl.TeamID, aiCtl.TeamColor);
                }
            }
        }
    }

    public void LostOccupied()
    {
        AIPlayer pCtrl = Controller as AIPlayer;
        if (null != pCtrl)
        {
            pCtrl.NotifyBarrack_Leave(this);
        }

        isRecruitConflicting = false;
        NeedRecruit = false;
        Controller = null;

        SetTeamInfo(-1, Color.white);
        RecruitPower.gameObject.SetActive(false);
    }


    protected void onNotify_ByOccupied(AIController aiCtl)
    {
        ByOccupied(aiCtl);
    }

    protected void onNotify_LostOccupied()
    {
        LostOccupied();
    }

    protected void onNotify_Conflicting()
    {
        isRecruitConflicting = true;
    }

    /// <summary>
    /// While stock is below full, one unit is added each time the timer expires. Once full,
    /// regeneration ends and recruiting resumes after RecruitTime.
    /// </summary>
    protected void doRegenUnit()
    {
        if (!NeedRegen)
            return;

        bool isCanRegen = canRegenUnit();
        if (isCanRegen && RegenerationElapse <= Time.time)
        {
            doRespawnUnit();

            RegenerationElapse = Time.time + RegenerationTime;
        }
        else if (!isCanRegen)
        {
            NeedRegen = false;

            NeedRecruit = true;
            RecruitElapse = Time.time + RecruitTime;
        }
    }

    protected bool isValidOccupied()
    {
        return (null != Controller && !Controller.IsPauseAI && !isRecruitConflicting);
    }

    protected bool canRecruitUnit()
    {
        return 0 < CurrRecruitCount && !Controller.IsUpperLimit_Troops;
    }

    protected bool canRegenUnit()
    {
        return (0 == CurrRecruitCount || CurrRecruitCount < MaxRecruitCount);
    }

    /// <summary>
    /// UpdateUI
    /// </summary>
    protected void doRecruitUpdate()
    {
        RecruitPower.SetMaxValue(MaxRecruitCount);
        RecruitPower.SetValue(CurrRecruitCount);
    }

    /// <summary>
    /// Spawns while stock remains and the troop limit is not reached. Otherwise it tells a robot
    /// controller it is finished and drops team colors when the controller is at its limit and the
    /// barrack still shows a team. It then stops recruiting and, with EnableRegen, starts the
    /// regeneration timer.
    /// </summary>
    protected void doRecruitUnit()
    {
        if (!NeedRecruit)
            return;

        bool isCanRecruit = canRecruitUnit();
        if (isCanRecruit && RecruitElapse <= Time.time)
        {

            doSpawnUnit();

            RecruitElapse = Time.time + RecruitTime;
        }
        else if (!isCanRecruit)
        {
            AIRobot rbt = Controller as AIRobot;
            if (null != rbt)
            {
                rbt.NotifyBarrack_Finished(this);
            }

            if (Controller.IsUpperLimit_Troops && TeamID != -1)
            {
                SetTeamInfo(-1, Color.white);
                RecruitPower.gameObject.SetActive(false);
            }

            NeedRecruit = false;
            doRecruitUpdate();

            if (EnableRegen && !NeedRegen)
            {
                NeedRegen = true;
                RegenerationElapse = Time.time + RegenerationTime;
            }
        }
    }

    /// <summary>
    /// Barrack resource
    /// </summary>
    protected void doRespawnUnit()
    {
        CurrRecruitCount++;
        doRecruitUpdate();
    }

    /// <summary>
    /// give Controller to recruit Unit
    /// </summary>
    protected void doSpawnUnit()
    {
        // Spawn points rotate by the number of units already taken: with MaxRecruitCount 5 and
        // three points, stock 5 uses point 0, stock 4 uses point 1, and stock 2 gives 3 % 3 =
        // point 0 again.
        int spawnIndex = MaxRecruitCount - CurrRecruitCount;
        spawnIndex %= RecruitAllTrans.Count;

        Vector3 spawnPos = RecruitAllTrans[spawnIndex].position;

        // The controller creates the soldier; the barrack only chooses the position and RecruitID.
        Controller.RecruitSoldier(spawnPos, RecruitID);

        CurrRecruitCount--;
        doRecruitUpdate();
    }
}
