/*
 * Shows the bound player's experience bar, level and troop count. BindPlayer subscribes to the
 * upgrade component's experience and level events, then calls both handlers once so the display is
 * current before any event arrives. FixedUpdate refreshes the troop text from the research
 * component every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDLevelRegions : MonoBehaviour {

    [SerializeField]
    protected Slider            exprBar                 = null;
    [SerializeField]
    protected Text              lvlText                 = null;
    [SerializeField]
    protected Text              limitText               = null;
    //
    protected AIPlayer          currPlayer              = null;
    protected UpgradeComponent  currUpgradeComp         = null;
    protected ReasearchComponent currReasearchComp      = null;

    //
    //
    //
    public void BindPlayer(AIPlayer newPlayer)
    {
        currPlayer          = newPlayer;
        currUpgradeComp     = currPlayer.UpgradeComp;
        currReasearchComp   = currPlayer.ReasearchComp;

        currUpgradeComp.OnNotify_ExpersChanged  += OnNotify_ExpersChanged;
        currUpgradeComp.OnNotify_LevelUpdate    += OnNotify_LevelUpdate;

        // The maximum passed here is the experience needed for the current level, as DataTable
        // gives it.
        OnNotify_ExpersChanged(currPlayer, currUpgradeComp.CurrentExper, Singleton<DataTable>.Instance.GetLevelExper(currUpgradeComp.CurrentLevel));
        OnNotify_LevelUpdate(currPlayer, currUpgradeComp.CurrentLevel);
    }

    public void UnbindPlayer()
    {
        // Only the player reference is cleared. The handlers stay subscribed but do nothing while
        // currPlayer is null.
        if (null != currPlayer)
        {
            currPlayer              = null;
        }
    }

    public void FixedUpdate()
    {
        if (null != currPlayer)
        {
            // This reads as population over limit, for example "12 / 20".
            limitText.text          = currPlayer.TeamPopulationCount.ToString() + " / " + currReasearchComp.TroopsUpperLimit.ToString();
        }
    }

    //
    //
    //
    protected void OnNotify_ExpersChanged(AController thisCtl, int Value, int MaxValue)
    {
        if (null != currPlayer && null != exprBar)
        {
            // The bar runs from 0 to 1 and takes the fraction. The float casts avoid integer
            // division, so 150 of 400 shows 0.375 instead of 0.
            exprBar.maxValue        = 1;
            exprBar.value           = (float)Value / (float)MaxValue;
        }
    }
    //
    protected void OnNotify_LevelUpdate(AController thisCtl, int Value)
    {
        if (null != currPlayer && null != lvlText)
        {
            string result           = "LV: " + Value.ToString();
            // At GlobalConst.MAX_LEVELS the text reads "LV: 25 MAX".
            if (Value == GlobalConst.MAX_LEVELS)
                result             += " MAX";
            lvlText.text            = result;
        }
    }
}
