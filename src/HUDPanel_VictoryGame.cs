/*
 * Shows the victory panel. StartPanel hides Continue and the stars, reports the victory and plays
 * VictorySound at the camera when one is set. It then starts a coroutine that reveals all three
 * stars 0.3 seconds apart, then the Continue button, which loads MenuScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;					// HashSet!

public class HUDPanel_VictoryGame : MonoBehaviour {

    [SerializeField]
    protected AudioClip         VictorySound            = null;
    [SerializeField]
    protected Text				txtTitle				= null;
    [SerializeField]
    protected Button			BtnContinue				= null;
    [SerializeField]
    protected Image[]			imgStars				= null;
    //
    //
    //
	public void StartPanel()
	{
		gameObject.SetActive(true);
        BtnContinue.gameObject.SetActive(false);
		foreach(Image star in imgStars)
		{
			star.gameObject.SetActive(false);
		}

        Singleton<GameAnalyticsReport>.Instance.doGameVictory_Report();
        
        if (null != VictorySound)
        {
            // PlayClipAtPoint plays from a temporary object at the camera, so the sound does not
            // depend on this panel staying active.
            AudioSource.PlayClipAtPoint(VictorySound, Camera.main.transform.position);
        }

        StartCoroutine(doStartVictory());
    }

	//
	//
	//
    protected IEnumerator doStartVictory()
    {
        // Victory always shows three stars. setScoreStar(i) turns on stars 1 to i, so imgStars
        // needs three entries.
        for (int i = 1; i <= 3; ++i)
		{
			yield return new WaitForSeconds(0.3f);
			setScoreStar(i);
		}

        yield return new WaitForSeconds(0.5f);
        BtnContinue.gameObject.SetActive(true);
    }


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

    public void OnBtnContinue()
    {
        SceneManager.LoadScene("MenuScene");
    }
}
