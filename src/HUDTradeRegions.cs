/*
 * Shows a panel of trade cards for one bound player, one card for each slot of the trade
 * modifier's AllUplvlMap. Trade enter and leave messages show and hide the panel. Showing it
 * refreshes the icons and flips the cards in, and each fixed step grays out slots the player can
 * no longer trade. Clicking a card reshuffles the modifier, trades if still allowed, and reports
 * the trade. It then flips every card back and hides the panel once all the flips have finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDTradeRegions : MonoEnhance
{
    [System.Serializable]
    public class HUDUpgrade
    {
        public TweenFlipCards TFC;
        public GameObject GO;
        public Button Btn;
        public Image Reverse;   //the back of cards
        public Image Icon;
        public Image MaskGray;
    }

    protected TTrade_Modifier currModifier = null;
    protected AIPlayer currPlayer = null;
    /// <summary>
    /// The loops index this from 0 to GlobalConst.MAX_TRADE - 1 and Start uses 0 to 2, so it needs
    /// at least that many entries, in the same order as AllUplvlMap.
    /// </summary>
    public HUDUpgrade[] hudList = null;
    /// <summary>
    /// Counts reverse flips finished since the last click; when it reaches MAX_TRADE, every card
    /// has turned back.
    /// </summary>
    protected int ReverseCount = 0;

    public void Start()
    {
        // Each listener passes its own slot's GameObject, which OnClicked matches back to a slot
        // index.
        hudList[0].GO.GetComponent<Button>().onClick.AddListener(delegate() { 
            OnClicked( hudList[0].GO);
        });

        hudList[1].GO.GetComponent<Button>().onClick.AddListener(delegate() {
            OnClicked(hudList[1].GO);
        });

        hudList[2].GO.GetComponent<Button>().onClick.AddListener(delegate() {
            OnClicked(hudList[2].GO);
        });
    }

    public void BindPlayer(AIPlayer newPlayer)
    {
        currPlayer = newPlayer;
        currModifier = currPlayer.TradeModifier;
        // Both handlers ignore their player argument, so a trade enter or leave message for any
        // player shows or hides this panel.
        Messenger<AIPlayer>.AddListener(MessageTypes.PlayerTradeEnter, delegate(AIPlayer thisPlayer) {

            setShowOrNO(true);
        });

        Messenger<AIPlayer>.AddListener(MessageTypes.PlayerTradeLeave, delegate(AIPlayer thisPlayer) {
            setShowOrNO(false);
        });
    }

    //用于主动离开
    public void UnbindPlayer()
    {
        if( null != currPlayer )
        {
            currModifier = null;
            currPlayer = null;
            ReverseCount = 0;
        }
        setShowOrNO(false);
    }

    public void FixedUpdate()
    {
        refreshTrade();
    }

    protected void refreshTrade()
    {
        if (null == currModifier)
            return;

        for(int i=0; i != GlobalConst.MAX_TRADE; ++i)
        {
            int upIndex = currModifier.AllUplvlMap[i];

            // -1 marks an empty slot; refreshView has already disabled it, so it is skipped here.
            if (-1 == upIndex)
                continue;

            TTrade_TPropertys srcData = Singleton<TTrade_DataTable>.Instance.PropsTable[upIndex];
            if (false == currPlayer.CanTrade(srcData.UnitID, srcData.UnitNums, srcData.MakeUnitID))
            {
                hudList[i].Btn.interactable = false;
                hudList[i].Icon.color = Color.gray;             
            }
            else
            {
                hudList[i].Btn.interactable = true;
                hudList[i].Icon.color = Color.white;
            }             
        }
    }

    protected void refreshView()
    {
        if (null == currModifier)
            return;

        for (int i = 0; i != GlobalConst.MAX_TRADE; ++i)
        {
            int upIndex = currModifier.AllUplvlMap[i];
            if(-1 == upIndex )
            {
                hudList[i].Btn.interactable = false;
                hudList[i].MaskGray.gameObject.SetActive(true);
                hudList[i].Icon.gameObject.SetActive(false);

                // Clearing the name means a later fill of this slot reloads its icon, because the
                // reload is skipped only when the name already equals the entry's ID.
                hudList[i].GO.name = string.Empty;
            }
            else
            {
                hudList[i].Btn.interactable = true;
                hudList[i].MaskGray.gameObject.SetActive(false);
                hudList[i].Icon.gameObject.SetActive(true);
                hudList[i].Icon.color = Color.white;
                 
                TTrade_TPropertys srcData = Singleton<TTrade_DataTable>.Instance.PropsTable[upIndex];
                TTrade_TPropertys destData = currModifier.AllProps[upIndex];

                if (hudList[i].GO.name != destData.ID.ToString())
                {
                    // An empty ICON string clears the override, so the Image falls back to its own
                    // sprite.
                    if (0 < destData.ICON.Length)
                    {                      
                        hudList[i].Icon.overrideSprite = Resources.Load<Sprite>("Icons/" + destData.ICON);
                    }
                    else
                    {
                        hudList[i].Icon.overrideSprite = null;
                    }
                }               

                if (false == currPlayer.CanTrade(srcData.UnitID, srcData.UnitNums, srcData.MakeUnitID))
                {
                    hudList[i].Btn.interactable = false;                  
                    hudList[i].Icon.color = Color.gray;
                }
            }             
        }
    }

    public void setShowOrNO(bool isShow)
    {
        // The view is refreshed and the flip replayed only when the panel goes from hidden to
        // shown, so repeated enter messages while it is visible don't restart the cards.
        if(isShow && !gameObject.activeInHierarchy)
        {           
            refreshView();
            for (int i = 0; i != GlobalConst.MAX_TRADE; ++i)
            {
                hudList[i].TFC.ResetPlay();
                hudList[i].TFC.PlayPositive();
            }
        }

        gameObject.SetActive(isShow);
    }

    public void OnClicked(GameObject sender)
    {
        if (null == currModifier)
            return;

        int findIndex = -1;
        int upgradeIndex = -1;

        for (int i = 0; i != GlobalConst.MAX_TRADE; ++i)
        {
            if(sender == hudList[i].GO)
            {
                findIndex = i;
                // upgradeIndex is read before ApplyShuffle, so the trade below uses the clicked
                // entry even if the shuffle changes the map.
                upgradeIndex = currModifier.AllUplvlMap[i];
                break;
            }
        }

        // Returns when the sender matches no slot or when the slot is empty.
        if( 0 > findIndex || 0 > upgradeIndex )
            return;

        TTrade_TPropertys destData = currModifier.AllProps[upgradeIndex];

        currModifier.ApplyShuffle(currPlayer.GetMaxSoldierRating());

        TTrade_TPropertys srcData = Singleton<TTrade_DataTable>.Instance.PropsTable[upgradeIndex];
        if (currPlayer.CanTrade(srcData.UnitID, srcData.UnitNums, srcData.MakeUnitID))
        {
            currPlayer.DoTrade(srcData.UnitID, srcData.UnitNums, srcData.MakeUnitID, srcData.MakeUnitNums);
        }                    

        // The report is sent whether or not CanTrade allowed the trade.
        Singleton<GameAnalyticsReport>.Instance.doReport_TradeUnit(currPlayer.CurrentLevel, srcData.Name);

        // The count is reset before the flips start, so ReverseEventDelegate counts only this
        // click's completions.
        ReverseCount = 0;
        for (int i = 0; i != GlobalConst.MAX_TRADE; ++i)
        {
            hudList[i].TFC.PlayReverse(new EventDelegate(ReverseEventDelegate));
        }
    }

    void ReverseEventDelegate()
    {
        ++ReverseCount;
        // For example, if MAX_TRADE is 3, the third finished flip resets the count and hides the
        // panel 0.4 seconds later.
        if (GlobalConst.MAX_TRADE == ReverseCount)
        {
            ReverseCount = 0;
            StartCoroutine(doDelayAction(0.4f, delegate() {

                setShowOrNO(false);
            } ));
            
        }
    }
}
