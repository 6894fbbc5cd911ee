/*
 * Shows the game-over panel. StartPanel hides the record badge, stars, kill text and buttons, then
 * starts a coroutine. The coroutine counts up the score and kill count, reveals the badge and one
 * star per 0.3 seconds from DataTable's rating of the score, and finally shows Home and Replay.
 * Home loads MenuScene and Replay broadcasts GameRestart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class HUDPanel_OverGame : MonoBehaviour {

    [SerializeField]
    protected AudioClip         VictorySound            = null;
	[SerializeField]
	protected Text				txtTitle				= null;
    [SerializeField]
    protected Button			BtnReplay				= null;
    [SerializeField]
    protected Button			BtnHome					= null;
    [SerializeField]
    protected Text				txtCurrScore			= null;
    [SerializeField]
    protected Text				txtKilled				= null;
    [SerializeField]
    protected Image				imgNewRecord			= null;
    [SerializeField]
    protected Image[]			imgStars				= null;
	//
	//
	//
	public void StartPanel(bool isNewRecord, int currScore, int killNums, System.TimeSpan survivalTime)
	{
		gameObject.SetActive(true);
		imgNewRecord.gameObject.SetActive(false);
		foreach(Image star in imgStars)
		{
			star.gameObject.SetActive(false);
		}
		txtKilled.gameObject.SetActive(false);
        BtnHome.gameObject.SetActive(false);
        BtnReplay.gameObject.SetActive(false);
        if (isNewRecord)
        {
            // A new record is reported at once, before the animation shows its badge.
            Singleton<GameAnalyticsReport>.Instance.doReport_NewRecord();
        }

		StartCoroutine(doStartOver(isNewRecord, currScore, killNums, survivalTime));
	}


    protected IEnumerator doStartOver(bool isNewRecord, int currScore, int killNums, System.TimeSpan survivalTime)
    {
        // current score, counted up frame by frame
        int lastValue                   = 0;
        int step                        = 1;
        int stepGrowth                  = MathUtility.CalcNumberCount(currScore);
        // The step grows by stepGrowth after every tick, so the count speeds up: with stepGrowth 3
        // it shows 0, 1, 5, 12, 22, at 0.02-second intervals. An overshoot is never shown, because
        // the exact score is written after the loop, and a score of 0 skips the loop.
        while (lastValue < currScore)
        {
            txtCurrScore.text           = string.Empty + lastValue;
            lastValue                  += step;
            step                       += stepGrowth;
            yield return new WaitForSeconds(0.02f);
        }

        txtCurrScore.text               = string.Empty + currScore;

        // new record
        if (isNewRecord)
        {
            yield return new WaitForSeconds(0.5f);
            imgNewRecord.gameObject.SetActive(true);
        }

        // Kill nums
        yield return new WaitForSeconds(0.1f);

        // The kill count reuses the same counters, reset, and ticks every 0.03 seconds.
        lastValue                       = 0;
        step                            = 1;
        stepGrowth                      = MathUtility.CalcNumberCount(killNums);
        txtKilled.gameObject.SetActive(true);
        while (lastValue < killNums)
        {
            txtKilled.text              = string.Empty + lastValue;
            lastValue                  += step;
            step                       += stepGrowth;
            yield return new WaitForSeconds(0.03f);
        }
        txtKilled.text                  = string.Empty + killNums;

        // scores
        int currStars                   = Singleton<DataTable>.Instance.GetStar(currScore);
        // Each pass turns on stars 1 to i, so a rating above 3 still shows three.
        for (int i = 1; i <= currStars; ++i)
		{
			yield return new WaitForSeconds(0.3f);
			setScoreStar(i);
		}

        //time
        setSurvivalTime(survivalTime);
        
        // home and replay
        yield return new WaitForSeconds(0.5f);
        // The buttons appear only after the whole sequence, so neither can be pressed while the
        // numbers are counting.
        BtnHome.gameObject.SetActive(true);
        BtnReplay.gameObject.SetActive(true);
    }
    //
    //
    //
    public void OnBtnHome()
    {
        Singleton<GameAnalyticsReport>.Instance.doReport_MapHome();
        // The scene is loaded by name, so MenuScene must be in the build's scene list.
        SceneManager.LoadScene("MenuScene");
    }

    public void OnBtnReplay()
    {
        Singleton<GameAnalyticsReport>.Instance.doReport_MapReplay();
        
        // The restart is left to GameRestart listeners; this handler does not hide the panel.
        Messenger.Broadcast(MessageTypes.GameRestart);
    }
    
	public void OnBtnRating()
	{
        Singleton<GameAnalyticsReport>.Instance.doReport_OpenURL();
        // Reports the event, then opens the rating page through Application.OpenURL.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.shooter");
	}
	//
	//
	//
    protected void setScoreStar(int currStars)
    {
        if (currStars >= 1)
        {
            imgStars[0].gameObject.SetActive(true);
        }
        if (currStars >= 2)
        {
            imgStars[1].gameObject.SetActive(true);
        }
        if (currStars >= 3)
        {
            imgStars[2].gameObject.SetActive(true);
        }
    }

    protected void setSurvivalTime(System.TimeSpan survivalTime)
    {
    }
}
