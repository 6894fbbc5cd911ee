/*
 * A tombstone pickup whose team and soldier ids reset on Awake to -1 and 0, meaning unowned and no
 * soldier.
 */
using UnityEngine;

// 陣亡單位墓碑
public class DroppedPickup_TombStone : DroppedPickup {
	
	public int TeamID { get; set; }
	public int SoliderID { get; set; }
	
	//-----

	// Awake
	public override void Awake() {
		base.Awake();
		
		TeamID = -1;
		SoliderID = 0;	// null solider
	}
	
	// 等待出現
	protected override void doWaitActive() {
		base.doWaitActive();
	}
}
