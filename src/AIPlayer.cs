/*
 * Player controller that, on respawn, builds a fresh trade modifier and labels the hero: the local
 * player gets the stored name in white, and any other player gets a random AI name in red. Barrack
 * enter and leave broadcast trade messages only for the local player.
 */
using UnityEngine;

public class AIPlayer : AIController
{
	public Transform TeamCenter = null;
	public TTrade_Modifier TradeModifier;
	//------------------------------------------------------------------------
	public AIPlayer() { }

	public void SetCombatState(bool inState)
	{
	}

	//------------------------------------------------------------------------
	public override void Respawn()
	{
		base.Respawn();

		TradeModifier = new TTrade_Modifier();
		TradeModifier.BuildAllPropertys();

		if(null != tacticalHero)
		{
			TeamInfoComponent teaminfo = tacticalHero.GetComponent<TeamInfoComponent>();
			if(null != teaminfo)
			{
				string playerName = PlayerPrefs.GetString("PreviousName");
				if(!IsLocalControll)
				{
					playerName = Singleton<DataTable>.Instance.RandomAIName();
				}
				teaminfo.SetName(playerName);
				if(!IsLocalControll)
					teaminfo.SetColor(Color.red);
				else
					teaminfo.SetColor(Color.white);
			}
		}
	}

	//------------------------------------------------------------------------
	public bool CanTrade(int unitID = -1, int unitNums = 0, int makeUnitID = -1)
	{
		// The count check applies only when unitID is 0 or more and makeUnitID is above 0. Any
		// other call, including one with the defaults, returns true.
		if(-1 < unitID && 0 < makeUnitID)
		{
			return (unitNums <= tacticalTeam.GetAgentCount(unitID));
		}
		return true;
	}

	//------------------------------------------------------------------------
	public virtual void NotifyBarrack_Enter(ABarrack thisTarget)
    {
        if (IsLocalControll)
        {
            Messenger<AIPlayer>.Broadcast(MessageTypes.PlayerTradeEnter, this);
        }
    }

    //------------------------------------------------------------------------
    public virtual void NotifyBarrack_Leave(ABarrack thisTarget)
    {
        if (IsLocalControll)
        {
            Messenger<AIPlayer>.Broadcast(MessageTypes.PlayerTradeLeave, this);
        }
    }
}
