/*
 * Shows a revive button with a count of the player's entries in AllTS_Other, checking the count
 * every FixedUpdate and changing the button only when the count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDSoldierMadeRegions : MonoBehaviour
{

    [SerializeField]
    protected Button MadeSoldier;
    [SerializeField]
    protected Text MadeCount;
    [SerializeField]
    protected TweenScale MadeScale;
    protected AIPlayer currPlayer;

    protected int prevMadeCount;

    public void FixedUpdate()
    {
        if (null != currPlayer)
        {
            int currMadeCount = currPlayer.AllTS_Other.Count;
            if (currMadeCount != prevMadeCount)
            {
                // If the previous count was below one (0 after a bind, -1 after an unbind), the
                // button is turned on and its scale tween is replayed. A drop to zero turns it
                // off. For example, 0→2 replays the tween and shows "x 2", and 2→0 disables the
                // button and clears the text.
                if (1 > prevMadeCount)
                {
                    doResetMadeButton();
                }
                else if(0 == currMadeCount)
                {
                    doDisableMadeButton();
                }

                if (0 < currMadeCount)
                    MadeCount.text = "x " + currMadeCount;
                else
                    MadeCount.text = string.Empty;

                prevMadeCount = currMadeCount;
            }
        }
    }


    public void BindPlayer(AIPlayer newPlayer)
    {
        currPlayer = newPlayer;
        
        // With the previous count at zero, the first nonzero count starts the reveal tween.
        prevMadeCount = 0;
        MadeSoldier.gameObject.SetActive(true);
        MadeCount.enabled = false;
        MadeSoldier.enabled = false;
        MadeScale.enabled = false;
    }

    public void UnbindPlayer()
    {
        if (null != currPlayer)
        {
            currPlayer = null;
            prevMadeCount = -1;
            MadeSoldier.gameObject.SetActive(false);
        }
    }


    public void OnClicked(GameObject sender)
    {
        currPlayer.ReviveSoldier(false, 5);
    }


    protected void doResetMadeButton()
    {
        MadeSoldier.enabled = true;
        MadeCount.enabled = true;
        MadeScale.enabled = true;
        MadeScale.ResetToBeginning();
        MadeScale.PlayForward();
    }
    protected void doDisableMadeButton()
    {
        prevMadeCount = 0;
        MadeCount.enabled = false;
        MadeSoldier.enabled = false;
        MadeScale.enabled = false;
        // The scale is put back to one because disabling the tween can leave the button partly
        // scaled.
        MadeSoldier.transform.localScale = Vector3.one;
    }
}
