/*
 * A ranged soldier whose facing drives an eight-direction animator and muzzle, plus a free aim
 * rotation of the weapon.
 */
using UnityEngine;

public class AST_Marine : ASoldier
{
    [SerializeField]
    protected Animator animator;

    public override void RotateTowards(Vector3 inDir)
    {
        if (IsAlive && null != CurrWeapon) {
            if (inDir.sqrMagnitude > 1) {
                inDir = inDir.normalized;
            }
            int dir8dirInt = MathUtility.GetDirection8(inDir, cachedTransform.forward, cachedTransform.up);
            animator.SetInteger("Direction", dir8dirInt);
            CurrWeapon.FireComponent.ClearActiveMuzzle();
            CurrWeapon.FireComponent.SetActiveMuzzle(dir8dirInt);
            // The weapon still aims along the exact direction, not the snapped one.
            CurrWeapon.FireComponent.ForceAimRotate(inDir);
        }
    }

    #region Property

    /// <summary>
    /// Heroes receive the hero upgrade in place of the regular marine one, on top of the general
    /// soldier upgrade.
    /// </summary>
    protected override int getMaxHealth()
    {
        int maxHealth = base.getMaxHealth();
        if (null != ReasearchComp)
        {
            maxHealth += ReasearchComp.SoldierHPUP;
            if (IsHero) {
                maxHealth += ReasearchComp.MarineHeroUpHP;
            }
            else {
                maxHealth += ReasearchComp.MarineUpHP;
            }
        }
        return maxHealth;
    }

    #endregion
} // class
