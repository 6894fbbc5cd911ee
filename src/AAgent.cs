/*
 * Shared agent logic for AI-driven characters, split into data, lifecycle and targeting parts of
 * one partial class. An AIController attaches through PossessedBy, which hands over a
 * TacticalAgent holding the attack and move goals and wires the controller to damage and death
 * notifications; UnPossessed undoes this. The controller drives decisions by calling
 * CheckTargetAndGoal, which validates or refreshes the attack goal and then pursues the move goal.
 * Separately, FixedUpdate aims and fires at the current goal while the agent is alive. Respawn and
 * doDying reset aim, the health bar and the hit-flash tween around each life.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// common character data
/// </summary>
public partial class AAgent : ACharacter
{
    /// <summary>
    /// Renderer and color tween for the avatar: ChangeColor writes the team color to Body, and Twc
    /// plays the white flash after damage.
    /// </summary>
    [Serializable]
    public class AvatarSkin
    {
        public SpriteRenderer Body;

        public TweenColor Twc;
    }

    [SerializeField]
    protected HUDHealthBar healthBar;

    /// <summary>
    /// 预设武器(如设计师给予的武器)
    /// 用于重生、保持状态
    /// </summary>
    [SerializeField]
    protected GameObject WeaponDefault;

    /// <summary>
    /// robot controller : 计算价值用
    /// </summary>
    [SerializeField]
    protected int basePopulation = 1;

    [SerializeField]
    protected int baseDPS;

    /// <summary>
    /// When false, Respawn flags the agent with NeedDisappear.
    /// </summary>
    [SerializeField]
    protected bool bCreatures = true;

    [SerializeField]
    protected AvatarSkin AvatarSkins;

    /// <summary>
    /// When true, an existing attack goal is kept and no new target is searched for; when false, a
    /// search runs on every check while a weapon is held.
    /// </summary>
    [SerializeField]
    protected bool EnableHoldTarget = true;

    /// <summary>
    /// When false, doAimShoot fires without calling AdjustWeaponAiming first.
    /// </summary>
    [SerializeField]
    protected bool EnableAiming = true;


    #region Characters Data

    protected TacticalAgent tacticalAgent;

    /// <summary>
    /// Respawn creates this list on first use and empties it on later lives, so one list is reused.
    /// </summary>
    public List<AAgent> AllNoticeds;

    #endregion


    #region Characters Property

    public AIController Controller
    {
        get;
        protected set;
    }

    public int Population
    {
        get { return basePopulation; }
    }

    public int MaxDPS
    {
        get { return baseDPS; }
    }

    public bool IsCreatures
    {
        get { return bCreatures; }
    }

    public bool CanCaptive
    {
        get;
        protected set;
    }

    public bool NeedDisappear
    {
        get;
        set;
    }

    public TacticalAgent TacAgent
    {
        get { return tacticalAgent; }
    }

    public bool IsHero
    {
        get;
        set;
    }

    #endregion

} // class

//
// Logic
//
public partial class AAgent
{
    #region AI PUBLIC

    /// <summary>
    /// ACharacter
    /// </summary>
    public override void Respawn()
    {
        {
            base.Respawn();

            // Any firing left over from the previous life is stopped before the new life starts.
            doAimUnlock();
            CanCaptive = false;
            NeedDisappear = !IsCreatures;

            if (null == AllNoticeds)
                AllNoticeds = new List<AAgent>();
            else
                AllNoticeds.Clear();

            // The bar is rebound on each life because doDying unbinds it.
            if (null != healthBar)
            {
                healthBar.BindTarget(this);
                healthBar.SetHealth(Health);
            }
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // Dead agents neither aim nor fire, though base FixedUpdate still runs.
        if (IsAlive)
        {
            doTakeAimAndShoot();
        }
    }

    /// <summary>
    /// Copies the controller's team onto the agent and its tactical agent, recolors the avatar and
    /// subscribes the controller's handlers. Each call adds handlers again, so each possession
    /// should be paired with one UnPossessed before the agent is possessed again.
    /// </summary>
    public virtual void PossessedBy(AIController Control, TacticalAgent tAgent)
    {
        Controller = Control;
        tacticalAgent = tAgent;

        TeamID = Control.TeamID;
        ChangeColor(Control.TeamColor);

        if (tacticalAgent != null)
        {
            tacticalAgent.TeamID = TeamID;
            tacticalAgent.TeamRating = TeamRating;
        }

        OnNotify_TargetDied += Controller.NotifyAgentDied;
        OnNotify_TakeDamage += Controller.NotifyAgentTakeDamage;
    }

    /// <summary>
    /// Unsubscribes before clearing Controller, because the handlers are read from it; calling this
    /// while Controller is null would fail. TeamID -1 and white mark the agent as unowned.
    /// </summary>
    public virtual void UnPossessed()
    {
        OnNotify_TakeDamage -= Controller.NotifyAgentTakeDamage;
        OnNotify_TargetDied -= Controller.NotifyAgentDied;

        Controller = null;
        tacticalAgent = null;

        TeamID = -1;
        ChangeColor(Color.white);
    }

    #endregion  Public

    /// <summary>
    /// Invoke by controller
    /// </summary>
    public void SpawnDefaultWeapon()
    {
        if (null != WeaponDefault)
        {
            // An ID of -1 means the factory does not know the prefab, and then no weapon is given.
            int FactoryID = MonoSingleton<FactoryWeapons>.Instance.GetWeaponID(WeaponDefault);
            if (FactoryID != -1)
            {
                MonoSingleton<FactoryWeapons>.Instance.GiveOrSpawnWeapon(this, FactoryID);
            }
        }
    }

    public void ChangeColor(Color cr)
    {
        // Skips the renderer write when the color is already set.
        if (!AvatarColor.Equals(cr))
        {
            AvatarColor = cr;
            AvatarSkins.Body.color = cr;
        }
    }

    #region ACharacter OP

    protected override void notifyTakeDamage(GameObject dmgCauser, int dmgAmount, Vector3 hitLoc,
        Vector3 hitMomentum)
    {
        base.notifyTakeDamage(dmgCauser, dmgAmount, hitLoc, hitMomentum);

        // Only one flash runs at a time: while the tween is enabled, further hits start no new
        // coroutine.
        if (!AvatarSkins.Twc.enabled)
        {
            // The pre-hit color is captured now so the flash starts from it and the second
            // callback restores it, which keeps the team color after the flash.
            Color currColor = null != AvatarSkins.Body ? AvatarSkins.Body.color : Color.white;

            // doDelayAction receives a 0.2 s delay and two callbacks: the first restarts the tween
            // from the captured color to white, and the second puts the captured color back and
            // disables the tween.
            StartCoroutine(
                doDelayAction(0.2f, delegate() { 
                    AvatarSkins.Twc.enabled = true;
                    AvatarSkins.Twc.ResetToBeginning();

                    AvatarSkins.Twc.from = currColor;
                    AvatarSkins.Twc.to = Color.white;
                }, delegate() { 
                    AvatarSkins.Twc.value = currColor;
                    AvatarSkins.Twc.enabled = false;
                }));
        }
    }

    protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        base.doDying(dmgCauser, hitLoc, hitMomentum);

        // Disables any running flash and releases aim; the health bar stays unbound until Respawn
        // rebinds it.
        AvatarSkins.Twc.enabled = false;
        doAimUnlock();

        if (null != healthBar)
        {
            healthBar.BindTarget(null);
        }
    }

    #endregion

} // class

//
// AI OP 
//
public partial class AAgent
{
    /// <summary>
    /// StopFire
    /// </summary>
    protected void doClearAttackGoal()
    {
        // Dropping the target also stops fire, so the next doTakeAimAndShoot finds no goal.
        tacticalAgent.AttackTarget = null;
        StopFire();
    }

    /// <summary>
    /// index is passed through to the team group's target search, which only runs while a weapon is
    /// held. A goal is dropped when its target is missing, dead or beyond full fire range. In
    /// attack-move mode (isCtrlAMode), a valid target instead halts both movement and fire.
    /// </summary>
    protected virtual void doCheckAttackGoal(int index, bool isCtrlAMode)
    {
        if (null != CurrWeapon)
        {
            if (!EnableHoldTarget || !tacticalAgent.HasAttackGoal)
            {
                Controller.TeamGroup.FindAttackTarget(index);
            }
        }

        if (tacticalAgent.HasAttackGoal)
        {
            ATargetable target = tacticalAgent.AttackTarget;

            if (null == target || !target.IsAlive || !CheckWeaponAimTarget(target, 1f, false))
            {
                doClearAttackGoal();
            }
            else if (isCtrlAMode)
            {
                StopMovement();
                StopFire();
            }
        }
    }

    /// <summary>
    /// Move goals are pursued unless the agent holds an attack goal in attack-move mode. Once
    /// HasArrived reports true, the destination is cleared so later checks do nothing.
    /// </summary>
    protected virtual void doCheckMoveGoal(bool isCtrlAMode)
    {
        if (!tacticalAgent.HasAttackGoal || !isCtrlAMode)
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

    /// <summary>
    /// The attack goal is checked first so that doCheckMoveGoal sees any search or clearing made in
    /// this same call.
    /// </summary>
    public void CheckTargetAndGoal(int index, bool isCtrlAMode)
    {
        doCheckAttackGoal(index, isCtrlAMode);
        doCheckMoveGoal(isCtrlAMode);
    }

    /// <summary>
    /// Add to FixedUpdate
    /// </summary>
    protected virtual void doTakeAimAndShoot()
    {
        ATargetable target = null != tacticalAgent ? tacticalAgent.AttackTarget : null;

        // An agent with no tactical agent has no goal. HasAttackGoal is tested before target is used,
        // so target is only dereferenced when a goal exists.
        if (null != tacticalAgent && tacticalAgent.HasAttackGoal && target.IsAlive)
        {
            // Within full fire range the agent aims and fires; outside it, firing is left as it
            // was.
            if (CheckWeaponAimTarget(target, 1f, false))
            {
                doAimShoot(target);
            }
        }
        else
        {
            StopFire();
        }
    }

    /// <summary>
    /// Does nothing without a weapon. With EnableAiming, the weapon is turned toward the target's
    /// Location before StartFire.
    /// </summary>
    protected virtual void doAimShoot(ATargetable shootTar)
    {
        if (null != CurrWeapon)
        {
            Vector3 aimTargetPos = shootTar.Location;

            if (EnableAiming)
            {
                AdjustWeaponAiming(aimTargetPos);
            }

            StartFire();
        }
    }

    /// <summary>
    /// Subclasses override this to release their own kind of lock; here it only stops fire when the
    /// agent is firing.
    /// </summary>
    protected virtual void doAimUnlock()
    {
        if (IsFiring)
        {
            StopFire();
        }
    }

    /// <summary>
    /// offDist scales the weapon's FireRange: with FireRange 6, offDist 1 accepts a Size2D distance
    /// under 6, and 0.5 accepts one under 3. Without a weapon the result is false. When
    /// isTestCollider is set, a target in range is accepted only if the path to it is unobstructed
    /// at this agent's collision-cylinder length.
    /// </summary>
    public bool CheckWeaponAimTarget(ATargetable Other, float offDist, bool isTestCollider)
    {
        Vector3 Dist = Other.Location - Location;

        bool isCanShoot = false;
        if (null != CurrWeapon)
        {
            float aimRange = CurrWeapon.FireRange * offDist;
            if (Dist.Size2D() < aimRange &&
                this != Other && null != Other && Other.IsAlive)
            {
                isCanShoot = true;

                if (isTestCollider)
                {
                    float drLen = 0;
                    float drH = 0;
                    GetCollisionCylinder(out drLen, out drH);

                    // If TestTargetable, overwrite when is can_not shoot
                    isCanShoot = CanWalkBetween(Location, Other.Location, drLen, false);
                }
            }
        }

        return isCanShoot;
    }

    /// <summary>
    /// Applies the same tests as CheckWeaponAimTarget but with no range or weapon requirement, so
    /// it checks only identity, liveness and, optionally, an unobstructed path.
    /// </summary>
    public bool CheckLOSAimTarget(ATargetable Other, bool isTestCollider)
    {
        Vector3 Dist = Other.Location - Location;

        bool isCanShoot = false;

        if (this != Other && null != Other && Other.IsAlive)
        {
            isCanShoot = true;

            if (isTestCollider)
            {
                float drLen = 0;
                float drH = 0;
                GetCollisionCylinder(out drLen, out drH);

                // If TestTargetable, overwrite when is can_not shoot
                isCanShoot = CanWalkBetween(Location, Other.Location, drLen, false);
            }
        }

        return isCanShoot;
    }

    public bool CanWalkTo(Vector3 pos, float radius, bool isAllObs)
    {
        return CanWalkBetween(Location, pos, radius, isAllObs);
    }

    /// <summary>
    /// True when MovementComponent reports no obstruction along the segment for the given radius;
    /// isAllObs is passed through unchanged.
    /// </summary>
    public bool CanWalkBetween(Vector3 from, Vector3 to, float radius, bool isAllObs)
    {
        return !MovementComponent.IsPathObstructed(from, to, radius, isAllObs);
    }

} // class
