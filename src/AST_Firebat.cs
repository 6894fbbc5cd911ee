/*
 * A close-range soldier that faces one of eight directions and closes in on targets itself. Its
 * attack check counts a target as in range only within half the weapon's range, and walks toward a
 * target that is slightly farther away. Its rotation picks an animator direction and a matching
 * muzzle, but is frozen while firing.
 */
using UnityEngine;

public class AST_Firebat : ASoldier
{
    [SerializeField]
    protected Animator animator;

    /// <summary>
    /// The offset to the target is snapped to one of eight directions, and the agent is sent aDist
    /// short of the target along that direction; a zero snapped vector falls back to the base
    /// behavior.
    /// </summary>
    public override void MoveToRelative(ATargetable aTar, float aDist)
    {
        Vector3 dir = aTar.Location - Location;
        int dir8dirInt = MathUtility.GetDirection8(dir, cachedTransform.forward, cachedTransform.up);
        dir = MathUtility.Direction2Vector(dir8dirInt);
        if (!dir.IsZero())
        {
            MoveToDestination(aTar.Location - dir.normalized * aDist);
        }
        else
        {
            base.MoveToRelative(aTar, aDist);
        }
    }

    public override void RotateTowards(Vector3 inDir)
    {
        // Facing does not change while firing, so the active muzzle stays fixed while shooting.
        if (!IsFiring)
        {
            if (inDir.sqrMagnitude > 1)
            {
                inDir = inDir.normalized;
            }
            int dir8dirInt = MathUtility.GetDirection8(inDir, cachedTransform.forward, cachedTransform.up);
            animator.SetInteger("Direction", dir8dirInt);

            CurrWeapon.FireComponent.ClearActiveMuzzle();
            CurrWeapon.FireComponent.SetActiveMuzzle(dir8dirInt);
        }
    }

    protected override void doCheckAttackGoal(int index, bool isCtrlAMode)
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

            if (null == target || !target.IsAlive)
            {
                doClearAttackGoal();
            }
            else if (!CheckWeaponAimTarget(target, 0.5f, false))
            {
                // With FireRange 4, a target 4 to 5 units away is approached to a random 1.2 to
                // 2.0 units from it, and one beyond 5 units is dropped. A target between 2 and 4
                // units keeps the goal without a move.
                Vector3 toTarget = target.Location - Location;
                float detectRng = 5f;
                float curDist = toTarget.Size2D();
                if (CurrWeapon.FireRange <= curDist && curDist <= detectRng)
                {
                    float minApproachDist = CurrWeapon.FireRange * 0.3f;
                    float maxApproachDist = CurrWeapon.FireRange * 0.5f;

                    float toDist = Random.Range(minApproachDist, maxApproachDist);
                    MoveToRelative(target, toDist);
                }
                else if (curDist > detectRng)
                {
                    doClearAttackGoal();
                }
            }
            else if (isCtrlAMode)
            {
                StopMovement();
                StopFire();
            }
        }
    }

    #region Property

    protected override int getMaxHealth()
    {
        // Adds both the general soldier and the firebat health upgrades when research data exists.
        return base.getMaxHealth() + 
             (null != ReasearchComp ? ReasearchComp.SoldierHPUP + ReasearchComp.FirebatUpHP : 0);
    }

    #endregion
} // class
