/*
 * Base for soldiers that run on a power pool. Power is clamped and broadcast on every change,
 * regenerates on a timer when allowed and is shown on an optional bar. The AI overrides make these
 * units follow the team hero: they never search for targets themselves, react to the hero's attack
 * goal and, in attack-move mode, hold position near the hero.
 */
using UnityEngine;

public class AST_PowerBase : ASoldier
{
    /// <summary>
    /// Size2D distance within which attack-move mode stops the unit beside the hero.
    /// </summary>
    protected const int BEST_DIST = 3;

    [SerializeField]
    protected HUDPowerBar powerBar;

    [SerializeField]
    protected int Time_Repower = 2;

    [SerializeField]
    protected int Amount_Repower = 1;
    
    [SerializeField]
    protected int baseMaxPower = 100;

    [SerializeField]
    protected int MinPower = 10;

    protected TimerElapsed rtPower;
    protected int currPower = 1;

    public event ENotify_Update OnNotify_PowerUpdate;

    #region Property

    public int MaxPower {
        get { return getMaxPower(); }
    }

    /// <summary>
    /// Writes are clamped to 0..MaxPower before notifying: at MaxPower 100, a current 95 plus 10
    /// gives 100, and a value of -5 gives 0.
    /// </summary>
    public int Power {
        get { return currPower; }
        set {
            currPower = Mathf.Min(MaxPower, value);
            currPower = Mathf.Max(currPower, 0);

            if(null != OnNotify_PowerUpdate) {
                OnNotify_PowerUpdate(currPower);
            }
        }
    }

    #endregion

    public override void Awake()
    {
        base.Awake();
        rtPower = new TimerElapsed(1f / Time_Repower);
    }

    public override void Respawn() {
        base.Respawn();

        rtPower.Reset();
        // Set directly, so no update event fires; the bar is initialized explicitly below.
        currPower = MaxPower;
        doAimUnlock();

        if(null != powerBar) {
            OnNotify_PowerUpdate += powerBar.UpdateValue;

            powerBar.SetMaxValue(MaxPower);
            powerBar.SetValue(currPower);
            powerBar.ShowValue(true);
        }
    }

    /// <summary>
    /// Add To FixedUpdate
    /// </summary>
    public override void FixedUpdate() {
        base.FixedUpdate();

        // Adds getRegenAmount on each timer tick, but only while below max and while the subclass
        // allows it.
        if (rtPower.IsReady() && 
            currPower < MaxPower && isEnable_Repower()){
            ChangePower(getRegenAmount());
        }

        if(null != powerBar) {
            // Keeps the bar's maximum in step with upgrades that change MaxPower.
            powerBar.CompareAndSetMaxValue(MaxPower);
        }
    }

    /// <summary>
    /// While alive, stopping fire also releases the subclass's power-specific aim lock.
    /// </summary>
    public override void StopFire()
    {
        base.StopFire();
        if (IsAlive)
        {
            doAimUnlock();
        }
    }

    public void ChangePower(int value) {
        Power += value;
    }

    protected virtual bool isEnable_Repower() {
        return true;
    }

    #region Property

    protected virtual int getMaxPower() {
        return baseMaxPower;
    }

    protected virtual int getRegenAmount() {
        return Amount_Repower;
    }

    #endregion

    #region AI

    /// <summary>
    /// The target comes from the team hero's goal: a missing or dead hero target clears this unit's
    /// own goal, and in attack-move mode the unit halts once within BEST_DIST of the hero.
    /// </summary>
    protected override void doCheckAttackGoal(int index, bool isCtrlAMode)
    {
        AAgent hero = Controller.TeamHero;

        if (hero.TacAgent.HasAttackGoal)
        {
            ATargetable target = hero.TacAgent.AttackTarget;
            if(null == target || !target.IsAlive)
            {
                doClearAttackGoal();
            }
            else if(isCtrlAMode && BEST_DIST >= (hero.Location - Location).Size2D())
            {
                StopMovement();
                StopFire();
            }
        }
    }

    /// <summary>
    /// Movement pauses only while the hero has an attack goal in attack-move mode; otherwise the
    /// unit follows its own move goal.
    /// </summary>
    protected override void doCheckMoveGoal(bool isCtrlAMode)
    {
        AAgent hero = Controller.TeamHero;

        if (!hero.TacAgent.HasAttackGoal || !isCtrlAMode)
        {
            if (tacticalAgent.HasMoveGoal)
            {
                if (!tacticalAgent.HasArrived())
                {
                    MoveToDestination(tacticalAgent.TargetPos);
                }
                else
                {
                    tacticalAgent.ClearDestination();
                }
            }
        }
    }

    #endregion
} // class
