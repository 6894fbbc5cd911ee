/*
 * When a living player-team agent enters, hides the current hint, shows the optional next hint and
 * passes Tuto_Step to the level.
 */
using UnityEngine;

public class Trigger_Tutorial : MonoBehaviour
{
	[SerializeField]
	protected GameMode_Tutorial GT = null;			// 当前关卡
	[SerializeField]
	protected GameObject Tuto_GO;					// 教学提示
	[SerializeField]
	protected GameObject Tuto_NextGO;				// 教学提示(可选)
	[SerializeField]
	protected int Tuto_Step;						// 教学步骤

	private void OnTriggerEnter(Collider collider)
    {
		AAgent aAgent = collider.GetComponent<AAgent>();
		// This fires on every qualifying entry, so entering again calls DoTutorial_Step again with
		// the same step.
		if(null != aAgent && aAgent.IsAlive && aAgent.IsSameTeam(GlobalConst.TEAM_PLAYER))
		{
			Tuto_GO.SetActive(false);
			if(null != Tuto_NextGO){
				Tuto_NextGO.SetActive(true);
			}
			
			if(null != GT){
				GT.DoTutorial_Step(Tuto_Step);
			}
		}
    }
}
