/*
 * A zone that, while a team occupies it, restores health, or power for power-based units, to every
 * agent of that team on a timer. The detection trigger reports occupation and loss through events
 * registered in Awake. Those events set or clear the controlling team and start or stop the
 * particles. FixedUpdate applies RecoveryAmount to the whole team each time the timer is ready.
 */
using UnityEngine;

// AST櫻花王
/// <summary>
/// Area that heals HP or restores power of every agent on the occupying team, wherever they
/// stand.
/// </summary>
public class AStream : Targetable {
	protected AIController Controller;
	
	[SerializeField]
	protected ParticleSystem theParticleSystem;
	
	[SerializeField]
	protected Trigger_DetectForces Influence;
	
	protected TimerElapsed rtRecovery;
	[SerializeField]
	protected bool IsHealth = true;		// 是否為生命值回復
	[SerializeField]
	protected int Time_Recovery = 5;	// 回復時間
	[SerializeField]
	protected int RecoveryAmount = 2;	// 回復量

	public override void Awake() {
		base.Awake();
		
		// The timer interval is 1/Time_Recovery; 5 gives 0.2. With Time_Recovery at 0, float
		// division yields infinity rather than throwing.
		rtRecovery = new TimerElapsed(1f / Time_Recovery);
		
		if (null == Influence) {
			Influence = GetComponentInChildren<Trigger_DetectForces>();
		}
		
		if (null == theParticleSystem) {
			theParticleSystem = GetComponentInChildren<ParticleSystem>();
		}
		
		// 註冊觸發事件
		if (null != Influence) {
			Influence.OnNotify_ByOccupied += new Trigger_DetectForces.ENotify_ByOccupied(onNotify_ByOccupied);
			Influence.OnNotify_LostOccupied += new Trigger_DetectForces.ENotify_LostOccupied(onNotify_LostOccupied);
		}
	}
	
	//-----
	
	public void Start() {
		if (null != theParticleSystem) {
			theParticleSystem.Stop();
		}
	}
	
	public override void Respawn() {
		if (null != theParticleSystem) {
			theParticleSystem.Stop();
		}
	}
	
	protected void onNotify_ByOccupied(AIController aiCtl) {
		// Null is ignored, and so is the same controller occupying again, so the timer does not
		// reset while the owner stays.
		if (null != aiCtl && Controller != aiCtl) {
			Controller = aiCtl;
			rtRecovery.Reset(0f);
			
			if (null != theParticleSystem) {
				theParticleSystem.Play();
			}
		}
	}
	
	protected void onNotify_LostOccupied() {
		Controller = null;
		if (null != theParticleSystem) {
			theParticleSystem.Stop();
		}
	}
	
	//-----
	
	private void FixedUpdate() {
		// Every agent of the team is affected, wherever it stands. In power mode, agents that are
		// not AST_PowerBase get nothing.
		if (null != Controller && rtRecovery.IsReady()) {
			foreach(TacticalAgent tAgent in Controller.TeamGroup.TeamAgents) {
				if (IsHealth) {
					tAgent.Instigator.ChangeHealth(RecoveryAmount);
				}
				else {
					AST_PowerBase ast = tAgent.Instigator as AST_PowerBase;
					if (null != ast) {
						ast.ChangePower(RecoveryAmount);
					}
				}
			}
		}
	}
}
