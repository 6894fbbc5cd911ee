/*
 * Adds living enemy targetables that enter this trigger to Owner.TeamGroup and removes them again
 * on exit or death.
 */
using UnityEngine;


public class Trigger_DetectTargetable : MonoBehaviour
{
    [SerializeField]
	protected AIController Owner = null;// 侦查目标

	#region MonoBehaviour Methods
    private void OnTriggerEnter(Collider collider)
    {
		ATargetable aTarget = collider.GetComponent<ATargetable>();
		// Here the team check compares against the owner's team ID. An enter event subscribes and
		// adds without checking whether the target is already held.
		if(null != aTarget && aTarget.IsAlive && !aTarget.IsSameTeam(Owner.TeamID))
		{
			aTarget.OnNotify_TargetDied +=onNotifyAgentDied;
			
			Owner.TeamGroup.AddTarget(aTarget);
		}
    }
	
	private void OnTriggerExit(Collider collider)
	{
		ATargetable aTarget = collider.GetComponent<ATargetable>();
		if(null != aTarget)
		{
			// Exit unsubscribes and removes any targetable, whatever its team.
			aTarget.OnNotify_TargetDied -=onNotifyAgentDied;
			Owner.TeamGroup.RemoveTarget(aTarget);
		}
	}

	protected void onNotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller)
	{
		if(null != thisTarget){
			thisTarget.OnNotify_TargetDied -=onNotifyAgentDied;
			Owner.TeamGroup.RemoveTarget(thisTarget);
		}
	}
	#endregion
}
