/*
 * Awake sets up analytics reporting and loads the research and trade data tables. Start then sends
 * a first-time player straight to Map_TU_00 and anyone else to the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderScript : MonoBehaviour
{
    private void Awake()
    {
        //init analytics report, writefile
        Singleton<GameAnalyticsReport>.Instance.InitReport();
        //load data tables, only once

        //Load UpgradeData
        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();
        //Load TradeData            
        Singleton<TTrade_DataTable>.Instance.LoadAllTable();                
    }
	
	private void Start()
	{
        // NewUser defaults to 1 when the key is missing, so a fresh install takes the first
        // branch; setting it to 0 makes that happen only once.
        int isNewUser = PlayerPrefs.GetInt("NewUser", 1);

        //新用户,检查游戏内容，载入第一个关卡
        if( 1 == isNewUser )
        {
			string mapName = "Map_TU_00";
            PlayerPrefs.SetInt("NewUser", 0);
            PlayerPrefs.SetString("PreviousName", string.Empty);
            Singleton<GameAnalyticsReport>.Instance.SetCurrMap(mapName);
            // UIPanel_Start restores MapLastID as its selected map index, so it starts at 0 here.
            PlayerPrefs.SetInt("MapLastID", 0);
            PlayerPrefs.SetString("MapLastName", mapName);

			SceneManager.LoadScene(mapName);
        }
		else if ( null == GameObject.Find("MenuScene") )
        {
            //Load Menu
            SceneManager.LoadScene("MenuScene");
        }
	}
}
