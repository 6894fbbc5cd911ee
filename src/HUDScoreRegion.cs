/*
 * Shows the bound player's current score in one text field, updating on every score change
 * notification; the best score is passed in but not displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDScoreRegion : MonoBehaviour
{

    [SerializeField]
    protected Text scoreText;

    protected AIPlayer currPlayer;
    protected ScoreComponent currScoreComp;

    public void BindPlayer(AIPlayer newPlayer)
    {
        currPlayer = newPlayer;
        currScoreComp = currPlayer.ScoreComp;
        currScoreComp.OnNotify_ScoreChanged += OnNotify_ScoreChanged;
        // The handler is called right away so that the text shows the current score without
        // waiting for the next change.
        OnNotify_ScoreChanged(currPlayer, currScoreComp.CurrentScore, currScoreComp.BestScore);
    }
    public void UnbindPlayer()
    {
        if (null != currPlayer)
        {
            // The handler is unsubscribed before the references are cleared, while currScoreComp
            // is still available.
            currScoreComp.OnNotify_ScoreChanged -= OnNotify_ScoreChanged;
            currPlayer = null;
            currScoreComp = null;
        }
    }

    protected void OnNotify_ScoreChanged(AController thisCtl, int Value, int BestValue)
    {
        if (null != currPlayer && null != scoreText)
            scoreText.text = string.Empty + Value;
    }

}
