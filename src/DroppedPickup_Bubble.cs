/*
 * A dropped pickup that carries a team id and a soldier id, and shows the sprite configured for
 * that soldier id.
 */
using UnityEngine;

// 血球(敵軍)
public class DroppedPickup_Bubble : DroppedPickup {
	// 血球-淡紅色
	[SerializeField]
	protected TSoliderElem[] elems;
	
	public int TeamID { get; set; }
	public int SoliderID { get; protected set; }
	
	public void SetSoliderID(int ID) {
		// The first element with a matching ID sets both the id and the sprite. With no match, the
		// previous id and sprite stay.
		foreach(TSoliderElem tse in elems) {
			if (tse.ID == ID) {
				SoliderID = ID;
				SetPickupSpr(tse.Spr);
				break;
			}
		}
	}
	
	//-----
	[System.Serializable]
	public class TSoliderElem {
		public int ID;
		public Sprite Spr;
	}
}
