using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A weapon carried by an ACharacter. While firing it shoots once each owner-modified interval at
/// the owner's attack target, when that target is alive and within FireRange.
/// </summary>
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// The muzzles are the weapon object's child transforms, in order; shots leave from the active
    /// one, or from the weapon itself when none is active.
    /// </summary>
    public class TFireComponent
    {
        protected Transform weaponTransform;
        protected List<Transform> allMuzzles = new List<Transform>();

        public Transform ActiveMuzzle { get; protected set; }

        public Vector3 FireLocation
        {
            get { return null != ActiveMuzzle ? ActiveMuzzle.position : weaponTransform.position; }
        }

        public void Initialize(Transform weapon)
        {
            weaponTransform = weapon;
            allMuzzles.Clear();
            for (int i = 0; i < weapon.childCount; i++)
            {
                allMuzzles.Add(weapon.GetChild(i));
            }
            ActiveMuzzle = null;
        }

        public void ClearActiveMuzzle()
        {
            ActiveMuzzle = null;
        }

        // An index without a muzzle (a weapon with fewer or none) leaves no muzzle active.
        public void SetActiveMuzzle(int index)
        {
            if (0 <= index && index < allMuzzles.Count)
            {
                ActiveMuzzle = allMuzzles[index];
            }
        }

        public void ForceAimRotate(Vector3 dir)
        {
            dir.y = 0f;
            if (null != weaponTransform && !dir.IsZero())
            {
                weaponTransform.rotation = Quaternion.LookRotation(dir);
            }
        }
    }

    public string WeaponClass = "Gun";
    public float FireRange = 3f;
    public int Damage = 10;
    public float FireInterval = 1f;
    public TFireComponent FireComponent = new TFireComponent();

    protected float nextFireTime;

    public ACharacter Owner { get; protected set; }
    public bool IsFiring { get; protected set; }
    public bool IsReloading
    {
        get { return Time.time < nextFireTime; }
    }

    public void Awake()
    {
        FireComponent.Initialize(transform);
    }

    public void StartFire()
    {
        IsFiring = true;
    }

    public void StopFire()
    {
        IsFiring = false;
    }

    public void Activate()
    {
        enabled = true;
    }

    /// <summary>
    /// A weapon put down stops firing and stays idle until activated again.
    /// </summary>
    public void TryPutdown()
    {
        StopFire();
        enabled = false;
    }

    public void PossessedBy(ACharacter owner)
    {
        Owner = owner;
    }

    public void UnPossessed()
    {
        StopFire();
        Owner = null;
    }

    public void InitializeComponent()
    {
        FireComponent.Initialize(transform);
        nextFireTime = 0f;
    }

    public void ResetComponent()
    {
        StopFire();
        FireComponent.ClearActiveMuzzle();
        nextFireTime = 0f;
    }

    public void FixedUpdate()
    {
        if (IsFiring && null != Owner && !IsReloading)
        {
            nextFireTime = Time.time + Owner.CalcFireInterval(FireInterval);
            doFire();
        }
    }

    protected void doFire()
    {
        AAgent agent = Owner as AAgent;
        ATargetable target = (null != agent && null != agent.TacAgent) ? agent.TacAgent.AttackTarget : null;
        if (null != target && target.IsAlive && (target.Location - Owner.Location).Size2D() <= FireRange)
        {
            int amount = (int)(Damage + Owner.CalcAdditionalDamage(Damage));
            Vector3 momentum = (target.Location - FireComponent.FireLocation).normalized;
            target.TakeDamage(amount, Owner.gameObject, target.Location, momentum);
        }
    }
}
