/*
 * Stores one controller's research results as floats in a 100-slot array indexed by upgrade enum
 * values. Respawn clears the array, seeds the starting troop cap, capture chance and tombstone
 * chance, and builds a new upgrade modifier. ModifyReasearch applies one upgrade's effect to the
 * slots it touches. The typed getters read those slots back, most of them truncated to int.
 * Soldiers and AI components read these getters to compute their bonuses.
 */
using System;
using UnityEngine;

// 研究組件
public class ReasearchComponent : MonoEnhance {
	protected const float TROOPS_NUMS = 25f;			// 初始兵隊上限數
	protected const float TROOPS_FACTOR = 10f;			// 兵隊上限數成長
	protected const float TROOPS_UPPER_LIMIT = 100f;	// 兵隊上限數上限
	protected const float CAPTIVE_CHANCE = 50f;			// 捕虜機率
	protected const float TOMBSTONE_CHANCE = 30f;		// 變成墓碑機率
	protected const float TOMBSTONE_FACTOR = 15f;		// 變成墓碑成長機率
	
	protected TReasearch_Modifier currModifier;		// 研究升級修改器
	/// <summary>
	/// Every upgrade id used as an index must stay below 100.
	/// </summary>
	protected float[] allCachedValue = new float[100];	// 100限最大值供Cache


	public AController Controller { get; private set; }

	//-----
	
	public TReasearch_Modifier Modifier {
		get { return currModifier; }
	}
	
	public bool CanBecomeFirebat {
		get {
			// Random.Range with int bounds returns 0 to 99, so a stored 60 gives a 60% chance and
			// 0 never succeeds.
			return (UnityEngine.Random.Range(0, 100) < allCachedValue[(int)EREASEARCH_UPGRADE.FIREBAT_CHANCE]);
		}
	}
	
	//-----
	
	public void AttachTo(AController thisCtl) {
		Controller = thisCtl;
	}

	public void DeattachFrom() {
		Controller = null;
	}
	
	//-----
	
	// 響應回生事件
	public void Respawn() {
		// 清除舊資料(ex.超時空?)
		allCachedValue = new float[100];
		for(int i=0; i<allCachedValue.Length; ++i) {
			allCachedValue[i] = 0f;
		}
	
		// Starting values: a troop cap of 25, a capture chance of 50 and a tombstone chance of 30.
		allCachedValue[(int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT] = TROOPS_NUMS;
		allCachedValue[(int)EREASEARCH_UPGRADE.CAPTIVE_CHANCE] = CAPTIVE_CHANCE;
		allCachedValue[(int)EREASEARCH_UPGRADE.TOMBSTONE_CHANCE] = TOMBSTONE_CHANCE;
		
		// 清空所有研究
		currModifier = new TReasearch_Modifier();
		currModifier.BuildAllPropertys(string.Empty);
	}

	// 取得指定研究值
	public float Value(EREASEARCH_UPGRADE Val) {
		return allCachedValue[(int)Val];
	}
	
	// 更新研究值
	public void ModifyReasearch(EREASEARCH_UPGRADE eRU) {
		// Upgrade ids not listed in this switch change nothing, because there is no default case.
		switch(eRU) {
		// 小兵血量
		case EREASEARCH_UPGRADE.SOLDIER_HPUP:
			allCachedValue[(int)eRU] += (float)100/10;
			break;
		// 小兵護甲
		case EREASEARCH_UPGRADE.SOLDIER_ARMORUP:
			allCachedValue[(int)eRU] += 1;
			break;
		// 小兵攻擊
		case EREASEARCH_UPGRADE.SOLDIER_ATTACKUP:
			allCachedValue[(int)eRU] += 1;
			break;
		// 小兵護盾
		case EREASEARCH_UPGRADE.SOLDIER_SHIELDUP:
			allCachedValue[(int)eRU] += 1;
			break;
		// 團隊人數上限
		case EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT:
		case EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT15:
		case EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT20:
			int typeID = (int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT;
			// The extra is 5 per enum step above TROOPS_UPPER_LIMIT, and the total is capped at
			// 100. For example, 25 + 10 + 0 gives 35, and 95 + 10 is cut to 100.
			int addUpgrade = ((int)eRU - typeID) * 5;	// 一次最大加成 -> SLG_AI.xlsx
			float troopsLimit = allCachedValue[typeID] + TROOPS_FACTOR + addUpgrade;
			troopsLimit = Mathf.Min(troopsLimit, TROOPS_UPPER_LIMIT);
			allCachedValue[typeID] = troopsLimit;
			break;
		// 鷹眼
		case EREASEARCH_UPGRADE.EYE_VIEW:
			// Controller is dereferenced in this case, so AttachTo must come first. Only a locally
			// controlled owner widens the main camera, over 0.5 s.
			allCachedValue[(int)eRU] += (float)50/100;		// 0.5f
			// 攝像機鏡頭補正
			if (!Controller.IsLocalControll) break;		// a robot's research leaves the player's camera
			TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, Camera.main.orthographicSize + GlobalConst.CAMERA_INCREASE_SIZE);			
			break;
		// 武鬥精神
		case EREASEARCH_UPGRADE.EXPER_GAINUP:
			allCachedValue[(int)eRU] += (float)50/100;
			break;
		// 捕虜機率
		case EREASEARCH_UPGRADE.CAPTIVE_CHANCE:
		case EREASEARCH_UPGRADE.CAPTIVE_CHANCEx2:
			// Both variants add the same 50; for example, 50 becomes 100 after one upgrade.
			allCachedValue[(int)EREASEARCH_UPGRADE.CAPTIVE_CHANCE] += CAPTIVE_CHANCE;
			break;
		// 變成墓碑機率
		case EREASEARCH_UPGRADE.TOMBSTONE_CHANCE:
		case EREASEARCH_UPGRADE.TOMBSTONE_CHANCEx2:
			// Each variant adds 15 to the tombstone chance; 30 becomes 45.
			allCachedValue[(int)EREASEARCH_UPGRADE.TOMBSTONE_CHANCE] += TOMBSTONE_FACTOR;
			break;
		// 海軍陸戰隊射程
		case EREASEARCH_UPGRADE.MARINE_RANGE:
			// note!!: 等同於天眼鏡效果
			allCachedValue[(int)eRU] += (float)100/100;
			break;
		// 海軍陸戰隊生命
		case EREASEARCH_UPGRADE.MARINE_HP:
			allCachedValue[(int)eRU] += (float)100/10;
			break;
		// 海軍陸戰隊英雄生命
		case EREASEARCH_UPGRADE.MARINE_HERO_HP:
			allCachedValue[(int)eRU] += (float)5000/100;	// 基底值
			break;
		// 火焰兵生命
		case EREASEARCH_UPGRADE.FIREBAT_HP:
			allCachedValue[(int)eRU] += (float)100/10;
			break;
		// 機器戰生命
		case EREASEARCH_UPGRADE.MACHINE_HP:
			allCachedValue[(int)eRU] += (float)100/10;
			break;
		// 醫護兵能力
		case EREASEARCH_UPGRADE.MEDIC_LV1:
		case EREASEARCH_UPGRADE.MEDIC_LV2:
			// Each level adds 25 to the medic troop cap and 1 to the medic count. Only LV2 also
			// raises the heal amount.
			allCachedValue[(int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT_MEDIC] += TROOPS_NUMS;	// 部隊人數
			allCachedValue[(int)EREASEARCH_UPGRADE.MEDIC_PPL]++;								// 人數+1
			if (EREASEARCH_UPGRADE.MEDIC_LV2 == eRU) {
				allCachedValue[(int)EREASEARCH_UPGRADE.MEDIC_AMOUNT] += 1;						// 回復用量
			}
			break;
		// 吸血鬼能力
		case EREASEARCH_UPGRADE.GOD_LV1:
		case EREASEARCH_UPGRADE.GOD_LV2:
			allCachedValue[(int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT_GOD] += TROOPS_NUMS;	// 部隊人數
			allCachedValue[(int)EREASEARCH_UPGRADE.GOD_PPL]++;								// 人數+1
			if (EREASEARCH_UPGRADE.GOD_LV2 == eRU) {
				allCachedValue[(int)EREASEARCH_UPGRADE.GOD_AMOUNT] += 1;					// 回復用量
			}
			break;
		// 術士能力
		case EREASEARCH_UPGRADE.SHAMAN_LV1:
		case EREASEARCH_UPGRADE.SHAMAN_LV2:
			allCachedValue[(int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT_SHAMAN] += TROOPS_NUMS;	// 部隊人數
			allCachedValue[(int)EREASEARCH_UPGRADE.SHAMAN_PPL]++;								// 人數+1
			break;
		// 覺醒成為火焰兵
		case EREASEARCH_UPGRADE.FIREBAT_CHANCE:
			// These two cases set the value instead of adding to it, so whichever runs last
			// decides it: 30 here, 60 for the 60 variant.
			allCachedValue[(int)eRU] = TOMBSTONE_CHANCE;
			break;
		// 覺醒成為火焰兵(60%)
		case EREASEARCH_UPGRADE.FIREBAT_CHANCE60:
			allCachedValue[(int)EREASEARCH_UPGRADE.FIREBAT_CHANCE] = 60f;
			break;
		}
	}
	
	//-----
	// 小兵血量
	public int SoldierHPUP {
		get {
			// Most getters truncate to int; SoldierAttackUP and ExperGainUP return the float.
			return (int)Value(EREASEARCH_UPGRADE.SOLDIER_HPUP);
		}
	}
	// 小兵護甲
	public int SoldierArmorUP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.SOLDIER_ARMORUP);
		}
	}
	// 小兵攻擊
	public float SoldierAttackUP {
		get {
			return Value(EREASEARCH_UPGRADE.SOLDIER_ATTACKUP);
		}
	}
	// 小兵護盾
	public int SoldierShieldUP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.SOLDIER_SHIELDUP);
		}
	}
	// 武鬥精神
	public float ExperGainUP {
		get {
			return Value(EREASEARCH_UPGRADE.EXPER_GAINUP);
		}
	}
	// 團隊人數最大值
	public int TroopsUpperLimit {
		get {
			return (int)Value(EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT);
		}
	}
	// 海軍陸戰隊生命
	public int MarineUpHP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.MARINE_HP);
		}
	}
	// 海軍陸戰隊英雄生命
	public int MarineHeroUpHP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.MARINE_HERO_HP);
		}
	}
	// 火焰兵生命
	public int FirebatUpHP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.FIREBAT_HP);
		}
	}
	// 機器戰生命
	public int MachineUpHP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.MACHINE_HP);
		}
	}
	// 醫護兵MP
	public int MedicUpMP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.MEDIC_MP);
		}
	}
	// 醫護兵MP回復
	public int MedicUpRegen {
		get {
			return (int)Value(EREASEARCH_UPGRADE.MEDIC_REGEN);
		}
	}
	// 醫護兵回復量
	public int MedicUpAmount {
		get {
			return (int)Value(EREASEARCH_UPGRADE.MEDIC_AMOUNT);
		}
	}
	// 吸血鬼MP
	public int GodUpMP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.GOD_MP);
		}
	}
	// 吸血鬼MP回復
	public int GodUpRegen {
		get {
			return (int)Value(EREASEARCH_UPGRADE.GOD_REGEN);
		}
	}
	// 吸血鬼回復量
	public int GodUpAmount {
		get {
			return (int)Value(EREASEARCH_UPGRADE.GOD_AMOUNT);
		}
	}
	// 術士MP
	public int ShamanUpMP {
		get {
			return (int)Value(EREASEARCH_UPGRADE.SHAMAN_MP);
		}
	}
	// 術士MP回復
	public int ShamanUpRegen {
		get {
			return (int)Value(EREASEARCH_UPGRADE.SHAMAN_REGEN);
		}
	}
	// 捕虜機率
	public float CaptiveChance {
		get {
			// The value is truncated to a whole number before it is returned as a float.
			return (int)Value(EREASEARCH_UPGRADE.CAPTIVE_CHANCE);
		}
	}
	// 墓碑機率
	public float TombStoneChance {
		get {
			return (int)Value(EREASEARCH_UPGRADE.TOMBSTONE_CHANCE);
		}
	}
}
