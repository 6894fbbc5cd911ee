/*
 * A combat soldier that layers research bonuses over its inspector settings. Possession caches the
 * controller's research component. Armour, shield, attack and fire interval are all computed from
 * that cached component, so the bonuses are zero before possession and after unpossession.
 * Incoming damage is soaked by the shield first, and armour applies only once the shield is empty.
 * Respawn resets the shield, buffs and weapon. Damage notifications track which team hit the
 * soldier, to decide whether it can be captured.
 */
using UnityEngine;

// 一般戰鬥部隊
/// <summary>
/// Soldier with shield, armour and research bonuses; the shield absorbs damage before armour
/// applies.
/// </summary>
public class ASoldier : AAgent {

	[SerializeField]
	protected AudioClip DeathSound;

	[SerializeField]
	protected int InitialArmor = 1;		// 最初護甲
	[SerializeField]
	protected float armorUpFactor = 1f; // 護甲補正
	[SerializeField]
	protected float InitialShield = 1f;	// 最初護盾
	[SerializeField]
	protected float damageUpFactor = 1f;// 攻擊補正

	[SerializeField]
	protected SpriteRenderer TeamFlags;		// 團旗
	public SpriteRenderer BuffAndDebuff;
	[SerializeField]
	protected bool enableMoveTPAnim = true;// 啟用Tween Position動畫			note: 某些角色有自己的動作動畫, 如 蜘蛛

	protected ReasearchComponent ReasearchComp;
	protected float currentShield;	// 目前的護盾值

	// Tween Position
	[SerializeField]
	protected TweenPosition MoveTP_Anim;	// TP動畫Component
	protected bool prevIsMoving;			// 上一次移動狀態
	
	// 資源取得控制
	protected int dmgTeamID = -1;		// 造成傷害團隊編號
	
		
	/// <summary>
	/// Initial armour plus the research armour bonus; for example, 1 + 2 gives 3.
	/// </summary>
	public int CurrentArmor {
		get {
			int currAromor = InitialArmor;
			if (null != ReasearchComp) {
				currAromor += ReasearchComp.SoldierArmorUP;
			}
			return currAromor;
		}
	}
	
	public int CurrentShield {
		get {
			return (int)currentShield;
		}
	}
	
	/// <summary>
	/// The result is truncated; for example, InitialShield 1.5 plus a bonus of 2 gives 3.
	/// </summary>
	public int MaxShield {
		get {
			float shield = InitialShield;	// Max Shield
			if (null != ReasearchComp) {
				shield += ReasearchComp.SoldierShieldUP;
			}
			return (int)shield;
		}
	}
	
	// 發射間隔補正
	public float FireIntervalModifier { get; set; }


	//-----

	// 回生
	public override void Respawn() {
		base.Respawn();
		
		SetLeader(false);
		dmgTeamID = -1;
		prevIsMoving = false;
		// MaxShield includes the research bonus only if PossessedBy has already cached
		// ReasearchComp.
		currentShield = MaxShield;
		FireIntervalModifier = 1f;
		
		// 移除現有BUFF\DEBUFF
		if (null != BuffAndDebuff) {
			BuffAndDebuff.gameObject.SetActive(false);
		}
		
		// 取得武器
		CurrWeapon = GetComponentInChildren<Weapon>();
		// Uses a weapon found among the children if there is one; otherwise a default weapon is
		// spawned.
		if (null != CurrWeapon) {
			CurrWeapon.InitializeComponent();
			CurrWeapon.PossessedBy(this);
			CurrWeapon.Activate();
		}
		else {
			SpawnDefaultWeapon();
		}
	}

	// 附身
	public override void PossessedBy(AIController Control, TacticalAgent tAgent) {
		base.PossessedBy(Control, tAgent);
		ReasearchComp = Control.ReasearchComp;	// cache
	}
	
	// 脫離
	public override void UnPossessed() {
		base.UnPossessed();
		ReasearchComp = null;
	}
	
	// 設定隊長
	public void SetLeader(bool isLeader) {
		// 設定團隊顏色
		TeamFlags.color = AvatarColor;
		// The flag is always tinted with the avatar colour but is shown only for a leader.
		TeamFlags.enabled = isLeader;
	}
	
	
	public override void FixedUpdate() {
		base.FixedUpdate();
		
		// 偵測移動狀態
		if (IsAlive && enableMoveTPAnim) {
			doUpdateTPAnim();
		}
	}

	// 更新Tween Position動畫狀態
	protected void doUpdateTPAnim() {
		// The tween changes only when the moving state flips, and it restarts from the beginning
		// each time movement begins.
		if (prevIsMoving != IsMoving) {
			prevIsMoving = IsMoving;

			// update Tween Position
			MoveTP_Anim.enabled = IsMoving;
			if (IsMoving) {
				MoveTP_Anim.ResetToBeginning();
			}
		}
	}
	
	// 發射間隔補正
	public override float CalcFireInterval(float baseInterval) {
		// For example, a 1 s base interval with bloodlust's 0.6 modifier gives 0.6 s.
		return baseInterval * FireIntervalModifier;
	}
	
	// 附加傷害增減值
	public override float CalcAdditionalDamage(float baseDamage) {
		// For positive damage with research cached, the result is replaced, not increased: an
		// attack bonus of 2 with a factor of 1.5 gives 3.
		float damage = base.CalcAdditionalDamage(baseDamage);
		if (0f < baseDamage && null != ReasearchComp) {
			damage = ReasearchComp.SoldierAttackUP * this.damageUpFactor;
		}
		
		return damage;
	}
	
	// 附加傷害減少值
	public override float CalcReductionDamage(float baseDamage) {
		// While any shield remains, the shield soaks the damage and armour is not used. With the
		// shield at zero, armour reduces damage by the truncated product; for example, armour 3
		// with a factor of 1.5 gives 4.
		float reduction = base.CalcReductionDamage(baseDamage);
		if (0f < baseDamage) {
			if (0f < currentShield) {
				// 護盾扣血值
				float diff = currentShield - baseDamage;
				// Shield 5 against 8 damage: shield drops to 0 and reduction is 5, so 3 gets through
				// and armour is skipped on that hit.
				if (0f <= diff) {
					currentShield = diff;
					reduction = baseDamage;
				}
				else {
					currentShield = 0f;
					reduction = baseDamage + diff;
				}
			}
			else if (0 < CurrentArmor) {
				// 護甲減傷
				reduction = (int)(CurrentArmor * this.armorUpFactor);
			}
		}
		
		return reduction;
	}

	//-----

	protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum) {
		base.doDying(dmgCauser, hitLoc, hitMomentum);
		
		// 移除所有BUFF\DEBUFF
		BuffComponent[] Comps = GetComponents<BuffComponent>();
		// Detaching each buff before the object goes away lets the buff put back the modifiers it
		// changed.
		foreach(BuffComponent tComp in Comps) {
			tComp.DeattachFrom();
		}
		
		// 音效
		if (null != DeathSound) {
			AudioSource.PlayClipAtPoint(DeathSound, Location, 1f);
		}
	}
	
	// 通知受傷事件
	protected override void notifyTakeDamage(GameObject dmgCauser, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {
		base.notifyTakeDamage(dmgCauser, dmgAmount, hitLoc, hitMomentum);
		
		if (null != dmgCauser) {
			// 俘虜資格判斷
			ASoldier dmgSoldier = dmgCauser.GetComponent<ASoldier>();
			if (null != dmgSoldier) {
				// The first soldier hit records its team and allows capture. A later hit from a
				// different team revokes capture until the next respawn. Hits from causers without
				// an ASoldier change nothing.
				if (-1 == dmgTeamID) {
					dmgTeamID = dmgSoldier.TeamID;
					CanCaptive = true;
				}
				else if(dmgTeamID != dmgSoldier.TeamID) {
					// 非同一團隊造成傷害, 故撤銷抓為POW資格
					CanCaptive = false;
				}
			}
		}
	}
}
