/*
 * Adds directional firing to a tank. In single-shot mode with a weapon, it picks one of four
 * muzzles from the target direction, activates only that muzzle and turns the aim toward the
 * target. The base shot then fires even if no weapon is set.
 */
using UnityEngine;

public class AST_TankMulti : ASoldier {

	[SerializeField]
	protected bool isSingleShot = false;
	
	//-----

	// 唯一武器型態個人機械
	protected override void doAimShoot(ATargetable shootTar) {
		// 允許砲臺自動瞄準目標.
		if (null != CurrWeapon && isSingleShot) {
			Vector3 shootLoc = shootTar.Location;	// Location + Forward * 100,  (手動瞄準)
			Vector3 shootDir = (shootLoc - Location).normalized;
			// The muzzle index comes from the target direction measured against the tank's own
			// forward and up axes.
			int muzzle = MathUtility.GetDirection4(shootDir, cachedTransform.forward, cachedTransform.up);
			CurrWeapon.FireComponent.ClearActiveMuzzle();
			CurrWeapon.FireComponent.SetActiveMuzzle(muzzle);
			CurrWeapon.FireComponent.ForceAimRotate(shootDir);
		}
		
		base.doAimShoot(shootTar);
	}
}
