/*
 * Keeps Owner.AllNoticeds in step with the living agents inside this trigger: enemies by default,
 * or teammates when detectSameTeam is set. Each target is listed once and is watched for death, so
 * dying removes it even without a trigger exit.
 */
using UnityEngine;
using System.Collections.Generic;


public class Trigger_DetectRadar : MonoBehaviour
{
	[SerializeField]
	protected AAgent Owner = null;// 侦查所属目标
	[SerializeField]
	protected bool detectSameTeam = false;// 是否侦查同阵营目标

    private void OnTriggerEnter(Collider collider)
    {
		AAgent aTarget = collider.GetComponent<AAgent>();
		// Excludes the owner itself and dead agents.
		if(null != aTarget && Owner != aTarget && aTarget.IsAlive)
		{
			// 侦查策略：侦查同阵营时目标同阵营，否则目标不同阵营
			if( (detectSameTeam && Owner.IsSameTeam(aTarget)) ||
				(!detectSameTeam && !Owner.IsSameTeam(aTarget)) )
			{
				if(Owner.AllNoticeds.IndexOf(aTarget) == -1){
					aTarget.OnNotify_TargetDied +=onNotifyAgentDied;
					Owner.AllNoticeds.Add(aTarget);
				}
			}
		}
    }
	
	private void OnTriggerExit(Collider collider)
	{
		AAgent aTarget = collider.GetComponent<AAgent>();
		// Exit removes any listed agent without re-checking the team filter.
		if(null != aTarget && Owner.AllNoticeds.IndexOf(aTarget) != -1)
		{
			aTarget.OnNotify_TargetDied -=onNotifyAgentDied;
			Owner.AllNoticeds.Remove(aTarget);
		}
	}

	protected void onNotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller)
	{
		// The death event passes the agent itself, so a cast is used rather than GetComponent.
		AAgent aTarget = thisTarget as AAgent;
		if(null != aTarget){
			aTarget.OnNotify_TargetDied -=onNotifyAgentDied;
			doExitAgent(aTarget);
		}
	}

	protected void doExitAgent(AAgent agent)
	{
		if(null != agent && Owner.AllNoticeds.IndexOf(agent) != -1)
		{
			Owner.AllNoticeds.Remove(agent);
		}
	}
}
