/*
 * On Start, loads the scene named by the MapLastName preference, or MenuScene when none is saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchScript:MonoBehaviour
{
    void Awake () {
    }
	void Start () {
        var nextName = PlayerPrefs.GetString("MapLastName", "MenuScene");
        SceneManager.LoadScene(nextName);
    }
}
