/*
 * Sorts tombstones entering this trigger into Owner.AllTS_Other or Owner.AllTS_Self by comparing
 * their TeamID with the owner's. It removes them again on exit and keeps each list free of
 * duplicates.
 */
using UnityEngine;
using System.Collections.Generic;


public class Trigger_DetectTomb : MonoBehaviour
{
    [SerializeField]
	protected AIController Owner = null;// 侦查目标

	#region MonoBehaviour Methods
    private void OnTriggerEnter(Collider collider)
    {
		DroppedPickup_TombStone dTS = collider.GetComponent<DroppedPickup_TombStone>();
		if(null != dTS)
		{
			// A tombstone already in its matching list falls through both branches and is not
			// added again.
			if(dTS.TeamID != Owner.TeamID && Owner.AllTS_Other.IndexOf(dTS) == -1){
				Owner.AllTS_Other.Add(dTS);
			}
			else if(dTS.TeamID == Owner.TeamID && Owner.AllTS_Self.IndexOf(dTS) == -1){
				Owner.AllTS_Self.Add(dTS);
			}
		}
    }
	
	private void OnTriggerExit(Collider collider)
	{
		DroppedPickup_TombStone dTS = collider.GetComponent<DroppedPickup_TombStone>();
		if(null != dTS)
		{
			// The team is read again at exit, so the tombstone is removed only from the list that
			// matches its current TeamID.
			if(dTS.TeamID != Owner.TeamID && Owner.AllTS_Other.IndexOf(dTS) != -1){
				Owner.AllTS_Other.Remove(dTS);
			}
			else if(dTS.TeamID == Owner.TeamID && Owner.AllTS_Self.IndexOf(dTS) != -1){
				Owner.AllTS_Self.Remove(dTS);
			}
		}
	}
	#endregion
}
