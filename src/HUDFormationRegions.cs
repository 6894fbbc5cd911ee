/*
 * Highlights the chosen formation among MAX_FORMATIONS buttons and hands it to the bound AIPlayer.
 * BindPlayer selects the player's current formation, and OnClicked does the same for the button
 * whose GameObject sent the click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;					// HashSet!

public class HUDFormationRegions : MonoBehaviour {

    [System.Serializable]
    public class HUDFormation
    {
		public GameObject			GO						= null;
		public Image				Icon					= null;
		public Image				Bg						= null;
		public Image				Icon2					= null;
        public EFORMATION           Fmt 					= EFORMATION.FMT_FREE;
    }
    /// <summary>
    /// Needs MAX_FORMATIONS entries, each with Bg and Icon2 assigned, because both loops index
    /// every slot.
    /// </summary>
    public HUDFormation[]           hudList                 = new HUDFormation[GlobalConst.MAX_FORMATIONS];
    //
    // Cache!
    //
    protected AIPlayer              currPlayer              = null;
    //
    //
    //
    public void BindPlayer(AIPlayer newPlayer)
    {
        currPlayer              = newPlayer;
        // Needs a non-null player, and its current formation is written back to it through
        // SetFormation.
        doSelectFormation(currPlayer.FormationComp.tfCurrent);
    }

    public void UnbindPlayer()
    {
        if (null != currPlayer)
        {
            currPlayer          = null;
        }
    }
	//
	//
	//
	protected void doSelectFormation(EFORMATION ef)
	{
		for (int i = 0; i < GlobalConst.MAX_FORMATIONS; ++i)
		{
			// Entries are matched by formation value, so entries sharing a value all light up and
			// SetFormation runs once per match.
			if (ef == hudList[i].Fmt)
			{
				hudList[i].Bg.color				= new Color32(0, 255, 0, 196);
				hudList[i].Icon2.enabled		= true;
				currPlayer.SetFormation(hudList[i].Fmt, true);
			}
			else
			{
				hudList[i].Bg.color				= Color.white;
				hudList[i].Icon2.enabled		= false;
			}
		}
	}

    public void OnClicked(GameObject sender)
    {
        // Clicks are ignored while no player is bound, including after UnbindPlayer.
        if (null == currPlayer)
        {
            return;
        }

        for (int i = 0; i < GlobalConst.MAX_FORMATIONS; ++i)
        {
            // A sender that matches no entry's GO resets every entry to white and leaves the
            // formation unchanged.
            if (sender == hudList[i].GO)
            {
                hudList[i].Bg.color				= new Color32(0, 255, 0, 196);
                hudList[i].Icon2.enabled		= true;
				currPlayer.SetFormation(hudList[i].Fmt, true);
            }
            else
            {
				hudList[i].Bg.color				= Color.white;
				hudList[i].Icon2.enabled		= false;
            }
        }
    }
}
