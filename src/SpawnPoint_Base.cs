/*
 * A base point that changes owner through its detection trigger. A new occupying team that is not
 * paused scores 100, and the base tints to that team's colour over 0.6 s. When occupation is lost,
 * the team becomes -1 and the base tints grey.
 */
using UnityEngine;

// 基地
public class SpawnPoint_Base : SpawnPoint {
	[SerializeField]
	protected SpriteRenderer Base;	// 基地基底
	[SerializeField]
	protected Trigger_DetectForces Influence;
	[SerializeField]
	protected Color LostCR = Color.gray;
	
	//-----
	
	// Use this for initialization
	private void Awake() {
		if (null == Influence) {
			Influence = GetComponentInChildren<Trigger_DetectForces>();
		}
		
		// 註冊觸發事件
		if (null != Influence) {
			Influence.OnNotify_ByOccupied += new Trigger_DetectForces.ENotify_ByOccupied(onNotify_ByOccupied);
			Influence.OnNotify_LostOccupied += new Trigger_DetectForces.ENotify_LostOccupied(onNotify_LostOccupied);
		}
	}
	
	//-----

	// 設定所屬顏色
	protected virtual void setTeamInfo(int tID, Color tCR) {
		TeamID = tID;
		// 設定基地顏色
		if (null != Base) {
			TweenColor.Begin(Base.gameObject, 0.6f, tCR);
		}
	}

	// 島被佔領
	protected void onNotify_ByOccupied(AIController aiCtl) {
		// A paused AI, or the current owner occupying again, gets no score and no recolour.
		if (null != aiCtl && !aiCtl.IsPauseAI) {
			// 首次佔領處理
			if (TeamID != aiCtl.TeamID) {
				// 積分
				aiCtl.ScoreComp.AddScore(100);
			
				// 設定Team資訊
				setTeamInfo(aiCtl.TeamID, aiCtl.TeamColor);
			}

		}

	}
	//-----
	
	// 島被搶
	protected void onNotify_LostOccupied() {
		// Clearing the team to -1 lets the next occupier count as new and score again.
		setTeamInfo(-1, LostCR);
	}
}
