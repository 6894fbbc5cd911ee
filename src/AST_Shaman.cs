/*
 * Runs a shaman unit's bloodlust spell. Each aim-and-shoot tick calls doCheckSpell, which cancels
 * the cast when power is below MinPower. Otherwise it starts a cast on a nearby eligible ally, or
 * finishes the cast once SpellTime has passed. The red-eye tween plays only while inCasting is
 * true. Finishing the cast adds a BuffComp_Bloodlust to the target and charges MinPower. Research
 * adds to the shaman's maximum power and regeneration.
 */
using UnityEngine;

public class AST_Shaman : AST_PowerBase {

	[SerializeField]
	protected float SpellTime = 3f;		// 施咒時間
	[SerializeField]
	protected SpriteRenderer RedEye;
	[SerializeField]
	protected TweenScale TSRedEye;

	protected float nextCastTime;
	protected bool inCasting;	// 正在施咒?
	protected ASoldier bloodlustTarget;
	
	
	/// <summary>
	/// Resets the cast state so a respawned shaman starts idle and can cast at once.
	/// </summary>
	public override void Respawn() {
		base.Respawn();
		TSRedEye.enabled = false;
		RedEye.enabled = true;
		nextCastTime = 0f;
		inCasting = false;
		bloodlustTarget = null;
	}

	/// <summary>
	/// Stops any cast in progress so the eye tween does not keep running after death.
	/// </summary>
	protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum) {
		base.doDying(dmgCauser, hitLoc, hitMomentum);
		stopCasting();
	}
	
	// 施咒(MP夠)
	protected override void doTakeAimAndShoot() {
		doCheckSpell();
	}

	//-----

	protected void doCheckSpell() {
		// 是否足夠施咒
		if (MinPower > currPower && 0 <= currPower) {
			stopCasting();
			return;
		}
		
		// 1.未施咒中 --> 施放嗜血狂魂咒
		if (!inCasting) {
			startCasting();
		}
		// 2.施咒中 --> 判斷時間
		else {
			// For example, a cast started at 10 s with SpellTime 3 completes on the first check at
			// or after 13 s.
			if (nextCastTime <= Time.time) {
				finishedCasting();
				stopCasting();
			}
		}
	}
	
	protected void stopCasting() {
		if (inCasting) {
			TSRedEye.ResetToBeginning();
			TSRedEye.enabled = false;
			inCasting = false;
		}
	}
	
	/// <summary>
	/// No cast starts without a target, so the tween and timer stay off until one is found.
	/// </summary>
	protected void startCasting() {
		// 找尋施咒目標
		bloodlustTarget = findBloodlustTarget();
		if (!inCasting && null != bloodlustTarget) {
			TSRedEye.enabled = true;
			TSRedEye.ResetToBeginning();
			nextCastTime = Time.time + SpellTime;
			inCasting = true;
		}
	}
	
	// 尋找施咒目標
	protected ASoldier findBloodlustTarget() {
		// Returns the first agent in team order that meets the tests below, or null if none does.
		TacticalGroup teamGroup = Controller.TeamGroup;
		int teamNums = teamGroup.TeamAgents.Count;
		Vector3 currLoc = Location;
		for(int i=0; i<teamNums; ++i) {
			ASoldier soldier = teamGroup.TeamAgents[i].Instigator as ASoldier;
			if (null != soldier && soldier.IsAlive) {
				float distance = Vector3.Distance(soldier.Location, currLoc);
				float healthPct = soldier.Health / soldier.MaxHealth;
				
				// The target must be within 3 units, have a different TeamRating, be a creature
				// and be firing. Its FireIntervalModifier must still be 1, which means it has no
				// active bloodlust.
				if (3f > distance 
				 && soldier.TeamRating != this.TeamRating
				 && soldier.IsCreatures
				 && soldier.IsFiring 
				 && 1f == soldier.FireIntervalModifier
				    ) {
					return soldier;
				}
			}
		}
		
		return null;
	}

	// 施咒結束
	protected void finishedCasting() {
		// The target is checked again because it may have died or been buffed during the cast.
		if (null != bloodlustTarget && bloodlustTarget.IsAlive && 1f == bloodlustTarget.FireIntervalModifier) {
            // 檢查BUFF是否重疊
            BuffComp_Bloodlust bloodBuff = bloodlustTarget.gameObject.GetComponent<BuffComp_Bloodlust>();
            if (null == bloodBuff) {
                bloodBuff = bloodlustTarget.gameObject.AddComponent<BuffComp_Bloodlust>();
                bloodBuff.AttachTo(bloodlustTarget);
            }
            
            if (null != bloodBuff) {
                Power -= MinPower;
            }
		}
	}
	
	//-----
	
	protected override int getMaxPower() {
		// Adds the research MP bonus only while a research component is cached, that is, after
		// possession.
		return base.getMaxPower() + (null != ReasearchComp ? ReasearchComp.ShamanUpMP : 0);
	}

	protected override int getRegenAmount() {
		return base.getRegenAmount() + (null != ReasearchComp ? ReasearchComp.ShamanUpRegen : 0);
	}
}
