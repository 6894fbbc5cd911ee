using UnityEngine;

// 軍營
/// <summary>
/// Barrack waypoint holding a needed strength and its linked AINeutral data.
/// </summary>
public class Waypos_Barrack : Waypos {
	[SerializeField]
	protected int needStrength;
	[SerializeField]
	protected AINeutral Associated;	// 關聯性 Neutral 資料
}
