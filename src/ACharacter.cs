/*
 * Gives a character movement, facing and a weapon inventory, built on the targetable health and
 * death logic. Movement and rotation requests pass to the BaseMoveComponent, and only while the
 * character is alive. Weapon switching has two steps: a request records PendingWeapon and puts
 * down the current weapon. changeWeapon then activates the pending weapon, makes it current and
 * raises OnNotify_ChangedWeapon, either at once or on the next FixedUpdate. On death the character
 * stops moving and firing, and all its weapons are removed and returned to FactoryWeapons. Respawn
 * clears both weapon slots and turns physics back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACharacter : ATargetable
{
    public delegate void ENotify_WeaponUpdate(ACharacter thisPawn, Weapon thisWeapon);
    public delegate void ENotify_WeaponChanged(ACharacter thisPawn, Weapon oldWeapon, Weapon newWeapon);

    /// <summary>
    /// When false, RotateTowards does nothing, so neither moving to a destination nor aiming turns
    /// the character.
    /// </summary>
    [UnityEngine.SerializeField]
    protected bool bShouldRotate;
    public Transform Socket_Weapon;

    [HideInInspector]
    public BaseMoveComponent MovementComponent
    {
        get;
        protected set;
    }
    public Rigidbody RigidbodyComponent
    {
        get;
        protected set;
    }

    /// <summary>
    /// True as soon as the movement component's velocity has any nonzero 2D squared size; it needs
    /// the component that Awake fetched.
    /// </summary>
    public bool IsMoving
    {
        get { return 0f < Vector3Extensions.SizeSquared2D(MovementComponent.Velocity); }
    }
    public int AvatarID
    {
        get;
        set;
    }
    public Color AvatarColor
    {
        get;
        set;
    }

    /// <summary>
    /// Equip/Pick Weapon
    /// </summary>
    public event ENotify_WeaponUpdate OnNotify_AddWeapon;
    public event ENotify_WeaponUpdate OnNotify_RemoveWeapon;
    /// <summary>
    /// Switched the weapon
    /// </summary>
    public event ENotify_WeaponChanged OnNotify_ChangedWeapon;

    public List<Weapon> AllEquipWeapon
    {
        get;
        protected set;
    }
    public Weapon CurrWeapon
    {
        get;
        protected set;
    }
    public Weapon PendingWeapon
    {
        get;
        protected set;
    }

    /// <summary>
    /// Every movement, physics and weapon method below relies on the components and the list set up
    /// here, so Awake must run before any of them.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        MovementComponent = GetComponent<BaseMoveComponent>();
        RigidbodyComponent = GetComponent<Rigidbody>();
        AllEquipWeapon = new List<Weapon>();
        bCanBeDamaged = true;
        AvatarID = -1;
        AvatarColor = Color.white;
    }
    /// <summary>
    /// Completes any pending switch once per physics step, so a switch that had to wait for a
    /// put-down takes effect by the next FixedUpdate.
    /// </summary>
    public virtual void FixedUpdate()
    {
        changeWeapon();
    }
    public override void Respawn()
    {
        base.Respawn();

        CurrWeapon = null;
        PendingWeapon = null;

        if (RigidbodyComponent.isKinematic)
        {
            RigidbodyComponent.isKinematic = false;
        }
    }

    /// <summary>
    /// The destination is aDist short of the target on the line from this character; at (0,0,0)
    /// with the target at (10,0,0) and aDist 2 it is (8,0,0).
    /// </summary>
    public virtual void MoveToRelative(ATargetable aTar, float aDist)
    {
        var aDir = aTar.Location - Location;
        var dest = aTar.Location - aDir.normalized * aDist;

        MoveToDestination(dest);
    }
    public void MoveToDestination(Vector3 inDest)
    {
        if (IsAlive)
        {
            //ApplyAccleration
            MovementComponent.RequestDirectMove(inDest, false);

            var aMove = inDest - Location;
            var aDir = aMove.normalized;
            RotateTowards(aDir);
        }
    }
    public virtual void MoveTowards(Vector3 inDir)
    {
        if (IsAlive)
        {
            MovementComponent.MoveTowards(inDir);
        }
    }
    public virtual void RotateTowards(Vector3 inDir)
    {
        if (IsAlive && bShouldRotate)
        {
            MovementComponent.RotateTowards(inDir);
        }
    }
    /// <summary>
    /// Both the continuous and the direct move are stopped, so neither MoveTowards nor
    /// MoveToDestination keeps driving the character.
    /// </summary>
    public virtual void StopMovement()
    {
        MovementComponent.StopMovement();
        MovementComponent.StopDirectMove();
    }

    protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        // Fire is stopped before the weapons are destroyed, because StopFire only reaches the
        // weapon while CurrWeapon is still set.
        base.doDying(dmgCauser, hitLoc, hitMomentum);

        StopMovement();
        StopFire();
        DestroyWeapons();

        if (!RigidbodyComponent.isKinematic)
        {
            RigidbodyComponent.isKinematic = true;
        }
    }

    public int WeaponNums
    {
        get { return AllEquipWeapon.Count; }
    }
    /// <summary>
    /// Compares class names without regard to case and returns the first match, or null when no
    /// weapon has that class.
    /// </summary>
    public Weapon FindWeaponType(string WeaponClass)
    {
        for (int count = AllEquipWeapon.Count, index = 0; index < count; index++)
        {
            if (0 == string.Compare(AllEquipWeapon[index].WeaponClass, WeaponClass, true))
            {
                return AllEquipWeapon[index];
            }
        }
        return null;
    }

    /// <summary>
    /// When a different weapon is held it is only put down, and the swap waits for the next
    /// changeWeapon. Otherwise, including when nothing is held or the same weapon is requested, the
    /// pending weapon is activated at once.
    /// </summary>
    public void SetCurrentWeapon(Weapon desiredWeapon)
    {
        PendingWeapon = desiredWeapon;
        if (null != CurrWeapon && CurrWeapon != desiredWeapon)
        {
            putdownWeapon(CurrWeapon);
        }
        else
        {
            changeWeapon();
        }
    }
    /// <summary>
    /// Does nothing if the weapon is already current; isImmediately finishes the swap now instead
    /// of on the next physics step.
    /// </summary>
    public void SwitchWeapon(Weapon bestWeapon, bool isImmediately = true)
    {
        if (CurrWeapon != bestWeapon)
        {
            SetCurrentWeapon(bestWeapon);
            if (isImmediately)
            {
                changeWeapon();
            }
        }
    }
    /// <summary>
    /// Cycles in list order starting after the pending weapon, or after the current one if none is
    /// pending. With [A,B,C] and B current it picks C; with C current the loop finds nothing and
    /// wraps to A; with nothing held it picks A.
    /// </summary>
    public void SwitchNextWeapon(bool isImmediately = true)
    {
        if (0 < AllEquipWeapon.Count)
        {
            Weapon StartWeapon = CurrWeapon;
            if (null != PendingWeapon)
            {
                StartWeapon = PendingWeapon;
            }
            //Find a weapon from the inventory following the startweapon 
            //and set our currWeapon to that.
            Weapon FoundWeapon = null;
            bool bPassedCurrent = false;
            foreach (Weapon weapon in AllEquipWeapon)
            {
                if (bPassedCurrent || (null == StartWeapon))
                {
                    FoundWeapon = weapon;
                    break;
                }
                if (weapon == StartWeapon)
                {
                    bPassedCurrent = true;
                }
            }
            if (null == FoundWeapon)
            {
                FoundWeapon = AllEquipWeapon[0];
            }
            SwitchWeapon(FoundWeapon, isImmediately);
            if (isImmediately)
            {
                changeWeapon();
                StartFire();
            }
        }
    }

    protected void putdownWeapon(Weapon putWeapon)
    {
        if (null != putWeapon)
        {
            putWeapon.TryPutdown();
        }
    }
    protected void activeWeapon(Weapon actWeapon)
    {
        if (null != actWeapon)
        {
            actWeapon.Activate();
        }
    }
    /// <summary>
    /// Only this method moves PendingWeapon into CurrWeapon. Clearing PendingWeapon makes later
    /// calls do nothing until another switch is requested.
    /// </summary>
    protected void changeWeapon()
    {
        // Switch to pending weapon
        if (null != PendingWeapon)
        {
            Weapon lastWeapon = CurrWeapon;
            activeWeapon(PendingWeapon);
            CurrWeapon = PendingWeapon;
            PendingWeapon = null;
            if (null != OnNotify_ChangedWeapon)
            {
                OnNotify_ChangedWeapon(this, lastWeapon, CurrWeapon);
            }
        }
    }

    public bool HasWeapon(Weapon thisWeapon)
    {
        if (null != thisWeapon && 0 > AllEquipWeapon.IndexOf(thisWeapon))
        {
            return (null != FindWeaponType(thisWeapon.WeaponClass));
        }
        return false;
    }

    /// <summary>
    /// Refuses null, a weapon already held, or a second weapon whose class name matches one held,
    /// ignoring case. The first weapon added while nothing is held becomes current at once.
    /// </summary>
    public bool AddWeapon(Weapon thisWeapon)
    {
        if (null != thisWeapon && 0 > AllEquipWeapon.IndexOf(thisWeapon))
        {
            var tWeapon = FindWeaponType(thisWeapon.WeaponClass);
            if (null == tWeapon)
            {
                AllEquipWeapon.Add(thisWeapon);
                thisWeapon.PossessedBy(this);

                if (null != OnNotify_AddWeapon)
                {
                    OnNotify_AddWeapon(this, thisWeapon);
                }

                if (null == CurrWeapon)
                {
                    SetCurrentWeapon(thisWeapon);
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// If the removed weapon is current, the next weapon is switched in first so CurrWeapon moves
    /// off it. The weapon is unpossessed only after the remove event has been raised.
    /// </summary>
    public void RemoveWeapon(Weapon thisWeapon)
    {
        if (0 <= AllEquipWeapon.IndexOf(thisWeapon))
        {
            if (thisWeapon == CurrWeapon)
            {
                SwitchNextWeapon(false);
                changeWeapon();
            }

            AllEquipWeapon.Remove(thisWeapon);
            // The only weapon leaves nothing to switch to.
            if (thisWeapon == CurrWeapon) CurrWeapon = null;
            if (thisWeapon == PendingWeapon) PendingWeapon = null;

            if (null != OnNotify_RemoveWeapon)
            {
                OnNotify_RemoveWeapon(this, thisWeapon);
            }

            thisWeapon.UnPossessed();
        }
    }
    /// <summary>
    /// Weapons are always taken from the front of the list, because RemoveWeapon shrinks it on each
    /// pass; each one is reset and then handed back to the factory.
    /// </summary>
    public void DestroyWeapons()
    {
        if (null != CurrWeapon)
        {
            putdownWeapon(CurrWeapon);
            CurrWeapon = null;
        }

        while (0 < AllEquipWeapon.Count)
        {
            var aRemove = AllEquipWeapon[0];
            if (null != aRemove)
            {
                RemoveWeapon(aRemove);

                aRemove.ResetComponent();
                MonoSingleton<FactoryWeapons>.Instance.DestroyWeapon(aRemove);
            }
        }
        AllEquipWeapon.Clear();
        CurrWeapon = null;
        PendingWeapon = null;
    }

    public bool IsFiring
    {
        get { return !IsAlive || (null == CurrWeapon) ? false : CurrWeapon.IsFiring; }
    }
    public bool IsReloading
    {
        get { return !IsAlive || (null == CurrWeapon) ? false : CurrWeapon.IsReloading; }
    }

    public virtual void StartFire()
    {
        if (IsAlive && null != CurrWeapon)
        {
            CurrWeapon.StartFire();
        }
    }
    public virtual void StopFire()
    {
        if (null != CurrWeapon)
        {
            CurrWeapon.StopFire();
        }
    }
    public virtual void SetWeaponAiming(Vector3 AimingDir)
    {
        RotateTowards(AimingDir);
    }
    /// <summary>
    /// The zero test is made on the target position, not on the direction. The direction is
    /// flattened to y = 0, so aiming turns the character only horizontally.
    /// </summary>
    public void AdjustWeaponAiming(Vector3 AimingPos)
    {
        if (null == CurrWeapon)
        {
            return;
        }
        if (0 < Vector3Extensions.SizeSquared2D(AimingPos))
        {
            var aimDir = AimingPos - Location; aimDir.y = 0f;
            SetWeaponAiming(aimDir);
        }
    }
}
