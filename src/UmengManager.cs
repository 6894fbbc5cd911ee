using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{
    /// <summary>
    /// Starts true so the first pause callback reports a pause; each callback then flips it,
    /// alternating pause and resume.
    /// </summary>
    private bool isPause = true;

	// Use this for initialization
	void Start ()
	{
        // Keeps this object alive across scene loads so the later callbacks still fire.
        DontDestroyOnLoad(transform.gameObject);
        Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
	}
        void OnApplicationPause()
    {
        if (isPause)
            Analytics.onPause();
        else
            Analytics.onResume(Analytics.AppKey,Analytics.ChannelId);
        isPause = !isPause;
    }
    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
