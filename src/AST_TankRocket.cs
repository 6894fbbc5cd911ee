using UnityEngine;

// 火箭兵
/// <summary>
/// Rocket unit picking one of eight muzzles; unlike the multi tank it fires nothing without a
/// weapon.
/// </summary>
public class AST_TankRocket : ASoldier {
	
	protected override void doAimShoot(ATargetable shootTar) {
		if (null != CurrWeapon) {
			Vector3 shootLoc = shootTar.Location;	// Location + Forward * 100,  (手動瞄準)
			Vector3 shootDir = (shootLoc - Location).normalized;
			// Direction is measured in the unit's own frame, so the muzzle follows the body's
			// facing.
			int muzzle = MathUtility.GetDirection8(shootDir, cachedTransform.forward, cachedTransform.up);
			CurrWeapon.FireComponent.ClearActiveMuzzle();
			CurrWeapon.FireComponent.SetActiveMuzzle(muzzle);
			CurrWeapon.FireComponent.ForceAimRotate(shootDir);
			base.doAimShoot(shootTar);
		}
	}
}
