/*
 * A capture point that also tints its team flag to the owner's colour after the base has tinted
 * the base sprite.
 */
using UnityEngine;

public class SpawnPoint_Capture : SpawnPoint_Base {
	[SerializeField]
	protected SpriteRenderer TeamFlags;		// 團旗
	
	//-----


	// 設定所屬顏色
	protected override void setTeamInfo(int tID, Color tCR) {
		base.setTeamInfo(tID, tCR);
		// 設定團隊顏色
		if (null != TeamFlags) {
			TweenColor.Begin(TeamFlags.gameObject, 0.6f, tCR);
		}
	}
}
