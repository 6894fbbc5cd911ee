/*
 * Handles health, teams, damage and death for anything that can be targeted. TakeDamage works out
 * the applied damage, changes health through the clamping Health setter, and records the damager.
 * It then either calls Died or raises OnNotify_TakeDamage, never both. Died runs only once per
 * life: it disables the collider, calls doDying, then notifies listeners. Respawn brings back full
 * health and the collider.
 */
using UnityEngine;

public class ATargetable : Targetable
{
    public delegate void ENotify_TargetEvent(ATargetable thisTarget, ATargetable thisInstigator);
    public delegate void ENotify_Changed(int oldHealth, int currHealth);
    public delegate void ENotify_Update(int currValue);

    //     Delegate for pass damage callback.
    public delegate void ENotify_TargetDamage(ATargetable thisTarget, ATargetable thisDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum);

    public ENotify_TargetEvent OnNotify_TargetDied;
    public event ENotify_Update OnNotify_HealthUpdate;
    public event ENotify_Changed OnNotify_HealthChanged;
    public ENotify_TargetDamage OnNotify_TakeDamage;

    protected Collider CollisionComponent;
    protected AudioSource AudioSourceComponent;

    public int TeamRating;
    [SerializeField]
    protected int baseMaxHealth = 100;
    protected int currHealth = 100;

    public bool IsAlive
    {
        get;
        set;
    }
    public bool IsInvincible
    {
        get;
        set;
    }
    public int TeamID
    {
        get;
        set;
    }

    public ATargetable LastDamager
    {
        get;
        set;
    }
    public ATargetable LastKiller
    {
        get;
        set;
    }

    //     Actor’s maximum allowed health.
    public int MaxHealth
    {
        get { return getMaxHealth(); }
    }
    public int Health
    {
        get { return currHealth; }
        // Keeps health within 0 to MaxHealth and raises OnNotify_HealthUpdate on every set, even
        // when the value does not change.
        set
        {
            currHealth = Mathf.Min(MaxHealth, value);
            currHealth = Mathf.Max(currHealth, 0);
            if (null != OnNotify_HealthUpdate)
            {
                OnNotify_HealthUpdate(currHealth);
            }
        }
    }

    public override void Awake()
    {
        base.Awake();

        AudioSourceComponent = GetComponent<AudioSource>();
        CollisionComponent = GetComponent<Collider>();

        TeamID = -1;
        IsAlive = true;
        IsInvincible = false;
    }
    public override void Respawn()
    {
        IsAlive = true;
        IsInvincible = false;
        // Writes the field directly, so restoring full health here raises no health events.
        currHealth = MaxHealth;
        if (null != CollisionComponent)
        {
            CollisionComponent.enabled = true;
        }
    }

    public void PlayAudio(AudioClip clip, float volumeScale)
    {
        if (null != AudioSourceComponent)
        {
            AudioSourceComponent.PlayOneShot(clip, volumeScale);
        }
        else
        {
            AudioSource.PlayClipAtPoint(clip, Location, volumeScale);
        }
    }

    public Vector3 GetCollisionCenter()
    {
        return (null != CollisionComponent) ? CollisionComponent.bounds.center : Location;
    }
    public Vector3 GetCollisionExtents()
    {
        return (null != CollisionComponent) ? CollisionComponent.bounds.extents : Vector3.zero;
    }
    /// <summary>
    /// Radius and half height come from the collider bounds' x and y extents; without a collider
    /// both are 0.
    /// </summary>
    public void GetCollisionCylinder(out float CollisionRadius, out float CollisionHalfHeight)
    {
        var extents = GetCollisionExtents();
        CollisionRadius = extents.x;
        CollisionHalfHeight = extents.y;
    }

    /// <summary>
    /// A TeamID of -1 means no team, so it never matches, even against another object on -1.
    /// </summary>
    public bool IsSameTeam(ATargetable other)
    {
        return ((other.TeamID != -1) && (other.TeamID == TeamID));
    }
    public bool IsSameTeam(int tID)
    {
        return ((tID != -1) && (tID == TeamID));
    }
    public bool ValidTarget(ATargetable other)
    {
        return ((null != other) &&
        (this != other) && other.IsAlive && (!other.IsSameTeam(this)));
    }

    protected virtual int getMaxHealth()
    {
        return baseMaxHealth;
    }
    public virtual float CalcAdditionalDamage(float baseDamage)
    {
        return 0f;
    }
    public virtual float CalcReductionDamage(float baseDamage)
    {
        return 0f;
    }
    public virtual float CalcFireInterval(float baseInterval)
    {
        return baseInterval;
    }

    /// <summary>
    /// Negative input becomes 0, invincibility zeroes it, and then the reduction is subtracted with
    /// its fraction dropped. For example, 30 with a reduction of 12.7 gives 30 - 12 = 18, and the
    /// result never goes below 0.
    /// </summary>
    protected virtual int calcActualDamage(GameObject dmgCauser, int amount, Vector3 hitLoc)
    {
        amount = Mathf.Max(amount, 0);
        if (IsInvincible)
        {
            amount = 0;
        }
        if (0 < amount)
        {
            amount -= (int)CalcReductionDamage(amount);
            amount = Mathf.Max(0, amount);
        }
        return amount;
    }
    protected virtual void notifyTakeDamage(GameObject dmgCauser, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum)
    {
        if (OnNotify_TakeDamage != null)
        {
            //Damage instigator.
            ATargetable actDamager = null;
            if ((null != dmgCauser))
            {
                actDamager = dmgCauser.GetComponent<ATargetable>();
            }
            OnNotify_TakeDamage(this, actDamager, dmgAmount, hitLoc, hitMomentum);
        }
    }

    public void ChangeHealth(int value)
    {
        int oldHealth = Health;
        Health += value;
        if (null != OnNotify_HealthChanged)
        {
            OnNotify_HealthChanged(oldHealth, Health);
        }
    }
    public virtual void TakeDamage(int dmgAmount, GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        if (false == (IsAlive && bCanBeDamaged))
        {
            return;
        }
        int AppliedDamage = calcActualDamage(dmgCauser, dmgAmount, hitLoc);
        ChangeHealth(-AppliedDamage);

        //Notify.
        if (hitLoc == Vector3.zero) // if no hit info, use location
        {
            hitLoc = Location;
        }

        // Cleared on every hit, so a hit without a causer, or whose causer has no ATargetable,
        // leaves LastDamager null.
        LastDamager = null;
        if ((null != dmgCauser))
        {
            LastDamager = dmgCauser.GetComponent<ATargetable>();
        }

        //Kill actor, if die
        if (Health <= 0)
        {
            Died(dmgCauser, hitLoc, hitMomentum);
        }
        else
        {
            notifyTakeDamage(dmgCauser, AppliedDamage, hitLoc, hitMomentum);
        }
    }
    protected virtual void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        base.StopAllCoroutines();
    }
    public void Died(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        if (IsAlive == false)
        {
            return;
        }

        IsAlive = false;
        // The setter clamps to at least 0, so this always leaves health at 0 and raises a health
        // update.
        Health = Mathf.Min(0, Health);

        LastKiller = null;
        if ((null != dmgCauser))
        {
            LastKiller = dmgCauser.GetComponent<ATargetable>();
        }

        if (null != CollisionComponent)
        {
            CollisionComponent.enabled = false;
        }

        //invoked-react
        doDying(dmgCauser, hitLoc, hitMomentum);

        if (null != OnNotify_TargetDied)
        {
            OnNotify_TargetDied(this, LastKiller);
        }
    }
}
