/*
 * A bloodlust buff. Attaching cuts the soldier's fire interval to 0.6, adds 0.25 to its movement
 * speed and shows its buff sprite. A 20 s coroutine then detaches it, and detaching reverts these
 * changes before the base clears the instigator.
 */
using UnityEngine;

// buff嗜血狂魂組件
public class BuffComp_Bloodlust : BuffComponent {

	public override void AttachTo(ASoldier aAgent) {
		base.AttachTo(aAgent);
		
		// 補正開火間隔
		Instigator.FireIntervalModifier = 0.6f;
		// 補正移動速度
		Instigator.MovementComponent.SpeedModifier += 0.25f;
		
		// 啟動顯示
		Instigator.BuffAndDebuff.gameObject.SetActive(true);
		
		// 一定時間後重置
		StartCoroutine(doDelayAction(20f, () => {
			DeattachFrom();		
		}));
	}
	
	public override void DeattachFrom() {
		// Stopping the coroutine keeps the timer from detaching a second time. The hasAttach check
		// keeps repeated calls from taking the speed bonus off twice.
		StopAllCoroutines();

		if (hasAttach && null != Instigator) {
			// 注意再移除COMPONENT之前先還原被Buff補正的修改值
			
			// 關閉顯示
			Instigator.BuffAndDebuff.gameObject.SetActive(false);
			
			// 移除補正修改
			Instigator.MovementComponent.SpeedModifier -= 0.25f;
			Instigator.FireIntervalModifier = 1f;
	
			base.DeattachFrom();
		}
	}
}
