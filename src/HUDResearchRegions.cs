/*
 * Shows a row of research cards for a bound player and lets the player pick one each time the
 * player's upgrade level rises. BindPlayer subscribes to level changes; each change unlocks levels
 * on the research modifier, adds to a pending-pick counter and shows the panel with a forward
 * flip. A click researches the card's property, reshuffles the offers and flips every card back.
 * When all flips have ended, one pending pick is used up and the panel reopens after a short delay
 * if any remain, or hides otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class HUDResearchRegions : MonoEnhance
{
    [Serializable]
    public class HUDUpgrade
    {
        public TweenFlipCards TFC;
        public GameObject GO;
        public Button Btn;
        public Image Reverse;
        public Image Icon;
        public Image Locked;
        public Image MaskGray;
    }


    protected TReasearch_Modifier currModifier;
    protected AIPlayer currPlayer;
    protected UpgradeComponent currUpgradeComp;
    protected ReasearchComponent currReasearchComp;


    public HUDUpgrade[] hudList;
    protected int UpgradeCount;

    protected int ReverseCount;


    public void Start()
    {
        // Only the first three cards get click handlers, while the other loops run to
        // GlobalConst.MAX_REASEARCH.
        hudList[0].GO.GetComponent<Button>().onClick.AddListener(() => OnClicked(hudList[0].GO));
        hudList[1].GO.GetComponent<Button>().onClick.AddListener(() => OnClicked(hudList[1].GO));
        hudList[2].GO.GetComponent<Button>().onClick.AddListener(() => OnClicked(hudList[2].GO));
    }

    public void BindPlayer(
        AIPlayer newPlayer)
    {
        // Pending picks start at zero on every bind, so a rebind drops any unused upgrades.
        UpgradeCount = 0;

        currPlayer = newPlayer;
        currUpgradeComp = currPlayer.UpgradeComp;
        currUpgradeComp.OnNotify_UpgradeLevel += OnNotify_UpgradeLevel;
        
        currReasearchComp = currPlayer.ReasearchComp;
        currModifier = currReasearchComp.Modifier;
    }
    public void UnbindPlayer()
    {
        if (null != currPlayer)
        {
            currModifier = null;
            currPlayer = null;
            UpgradeCount = 0;
            currUpgradeComp = null;
            currReasearchComp = null;
        }
    }

    /// <summary>
    /// Each card shows the property that AllUplvlMap assigns to its slot; -1 marks an empty slot,
    /// which is locked, greyed and not clickable.
    /// </summary>
    protected void refreshView()
    {
        if (null == currModifier)
            return;

        for (int indexUI = 0; indexUI < GlobalConst.MAX_REASEARCH; ++indexUI)
        {
            int indexProp = currModifier.AllUplvlMap[indexUI];
            if (-1 == indexProp)
            {//地图为空
                hudList[indexUI].Btn.interactable = false;
                hudList[indexUI].Locked.gameObject.SetActive(true);
                hudList[indexUI].MaskGray.gameObject.SetActive(true);
                hudList[indexUI].Icon.gameObject.SetActive(false);
                hudList[indexUI].GO.name = string.Empty;
                continue;
            }
            else
            {
                hudList[indexUI].Btn.interactable = true;
                hudList[indexUI].Locked.gameObject.SetActive(false);
                hudList[indexUI].MaskGray.gameObject.SetActive(false);
                hudList[indexUI].Icon.gameObject.SetActive(true);
                hudList[indexUI].Icon.color = UnityEngine.Color.white;
                
                TReasearch_TPropertys sourceProp = Singleton<TReasearch_DataTable>.Instance.PropsTable[indexProp];
                TReasearch_TPropertys targetProp = currModifier.AllProps[indexProp];
                if (hudList[indexUI].GO.name != targetProp.ID.ToString())
                {
                    if (0 < targetProp.ICON.Length)
                    {
                        // The sprite is loaded from the Resources folder under "Icons/"; an empty
                        // ICON clears the override instead.
                        hudList[indexUI].Icon.overrideSprite = Resources.Load<Sprite>("Icons/" + targetProp.ICON);
                    }
                    else
                    {
                        hudList[indexUI].Icon.overrideSprite = null;
                    }
                }
            }
        }
    }

    public void setShowOrNO(bool isShow)
    {
        if (isShow)
        {
            refreshView();
            // Flips restart from the beginning so that each showing plays the full forward
            // animation.
            for (int indexUI = 0; indexUI < GlobalConst.MAX_REASEARCH; ++indexUI)
            {
                hudList[indexUI].TFC.ResetPlay();
                hudList[indexUI].TFC.PlayPositive();
            }
        }
        gameObject.SetActive(isShow);
    }

    public void OnNotify_UpgradeLevel(AController thisCtl, int oldValue, int newValue)
    {
        if (null == currPlayer || null == currModifier)
            return;

        // Both ends are inclusive, so old 2 and new 3 unlock levels 2 and 3 while adding only one
        // pending pick.
        for (int indexLvl = oldValue; indexLvl <= newValue; ++indexLvl)
            currModifier.UnlockUseLevel(indexLvl);

        UpgradeCount += newValue - oldValue;

        setShowOrNO(true);
    }


    public void OnClicked(GameObject sender)
    {
        if (null == currModifier)
            return;
        
        int indexUI = -1;
        int indexProp = -1;
        // The sender is matched to its slot by reference; a sender that is not one of the cards,
        // or an empty slot, leaves indexUI or indexProp at -1 and the click is ignored.
        for (int indexIter = 0; indexIter < GlobalConst.MAX_REASEARCH; ++indexIter)
        {
            if (sender == hudList[indexIter].GO)
            {
                indexUI = indexIter;
                indexProp = currModifier.AllUplvlMap[indexIter];
                break;
            }
        }
        if (0 > indexUI || 0 > indexProp)
            return;

        TReasearch_TPropertys tempProp = currModifier.AllProps[indexProp];
        // The offer is removed and reshuffled before DoResearch, so the next refreshView shows a
        // fresh set.
        currModifier.TryRemove(indexUI, indexProp);
        currModifier.ApplyShuffle();

        TReasearch_TPropertys sourceProp = Singleton<TReasearch_DataTable>.Instance.PropsTable[indexProp];
        currPlayer.DoResearch(indexProp);
        Singleton<GameAnalyticsReport>.Instance.doReport_ReasearchTree(currPlayer.CurrentLevel, sourceProp.Name);

        ReverseCount = 0;
        // Each card reports back through ReverseEventDelegate when its reverse flip ends, and the
        // counter is reset first so that only this round's callbacks are counted.
        for (int indexIter = 0; indexIter < GlobalConst.MAX_REASEARCH; ++indexIter)
        {
            hudList[indexIter].TFC.PlayReverse(new EventDelegate(ReverseEventDelegate));
        }
    }

    private void ReverseEventDelegate()
    {
        ReverseCount += 1;
        // The pick is settled only when all MAX_REASEARCH cards have finished flipping; with three
        // cards, the third callback decrements UpgradeCount and the 0.4 second delay then shows or
        // hides the panel.
        if (GlobalConst.MAX_REASEARCH == ReverseCount)
        {
            ReverseCount = 0;
            UpgradeCount -= 1;
            StartCoroutine(doDelayAction(
                0.4f,
                () => setShowOrNO(0 < UpgradeCount)));
        }
    }
}
