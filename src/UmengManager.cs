/*
 * Keeps a Umeng analytics session in step with the app lifecycle across scene loads.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{
    private bool isPause = true;

	// Use this for initialization
	void Start ()
	{
        DontDestroyOnLoad(transform.gameObject);
        Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
	}
        void OnApplicationPause(bool pauseStatus)
    {
        isPause = pauseStatus;
        // Resuming reports the same key and channel that Start used.
        if (isPause)
            Analytics.onPause();
        else
            Analytics.onResume(Analytics.AppKey,Analytics.ChannelId);
    }
    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
