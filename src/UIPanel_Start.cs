/*
 * A map selection menu. The Left and Right buttons step through MapElems, and each step redraws
 * the map image, the arrow visibility, the stored best score and the stars. Play saves the entered
 * name and the chosen index to PlayerPrefs before loading that map's scene. Start restores the
 * last index and name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class UIPanel_Start : MonoBehaviour
{
    [System.Serializable]
    public class TMapElems
    {
        public string   MapName;
        public Sprite   MapSprite;        
    }

    protected UnityEngine.UI.InputField inName = null;

    [SerializeField]
    protected Button BtnPlay = null; 

    [SerializeField]
    protected Button BtnLeft = null;

    [SerializeField]
    protected Button BtnRight = null;

    [SerializeField]
    protected Image  ImgMap = null;

    [SerializeField]
    protected Text BestScore = null;

    [SerializeField]
    protected Text BestScoreCP = null;
    
    [SerializeField] 
    protected Image[] BestStars = null;
    
    [SerializeField]
    protected TMapElems[] MapElems = null;

    protected int CurrIdx = 0;

    private void Awake()
    {
        inName = GetComponentInChildren<InputField>();
        // Sets time back to normal speed whatever time scale was set before this menu loaded.
        Time.timeScale = 1;
    }

    public void Update()
    {
        // Escape quits only in the Windows standalone player, and the exit report is sent before
        // quitting.
        if( RuntimePlatform.WindowsPlayer == Application.platform)
        {
            if( Input.GetKeyDown( KeyCode.Escape) )
            {
                Singleton<GameAnalyticsReport>.Instance.doGameReport_Exit();
                Application.Quit();
            }
        }
    }

    public void Start()
    {
        CurrIdx = PlayerPrefs.HasKey("MapLastID") ? PlayerPrefs.GetInt("MapLastID") : 0;

        string preName = PlayerPrefs.GetString("PreviousName");
        if( 0 < preName.Length )
        {
            inName.text = preName;
        }

        BtnPlay.interactable = true;
        doUpdateCurrView();
    }

    protected void doUpdateCurrView()
    {
        ImgMap.overrideSprite = MapElems[CurrIdx].MapSprite;
        BtnLeft.gameObject.SetActive( 0 < CurrIdx );
        // The arrows hide at the ends: with 3 maps, index 0 hides Left and index 2 hides Right.
        BtnRight.gameObject.SetActive( MapElems.Length - 1 > CurrIdx );

        string skey = MapElems[CurrIdx].MapName;
        skey += "_BestScore";
        // The key is the map name plus _BestScore; a missing key counts as 0, which hides both
        // score texts.
        int bestNum = PlayerPrefs.HasKey(skey) ? PlayerPrefs.GetInt(skey) : 0;

        bool isValide = 0 < bestNum;

        BestScore.gameObject.SetActive(isValide);
        BestScoreCP.gameObject.SetActive(isValide);
        if( isValide )
        {
            BestScore.text = bestNum.ToString();          
        }

        int currStar = Singleton<DataTable>.Instance.GetStar(bestNum);

        for(int i = 0; i != BestStars.Length; ++i )
        {
            // Shows the first currStar star images; with 2 stars, indices 0 and 1 are active and
            // the rest are hidden.
            BestStars[i].gameObject.SetActive( currStar  > i );
        }
    }

    public void doBtnMapPlay()
    {
        string mapName = MapElems[CurrIdx].MapName;

        PlayerPrefs.SetString("PreviousName", inName.text);
        PlayerPrefs.SetInt("MapLastID", CurrIdx);

        Singleton<GameAnalyticsReport>.Instance.SetCurrMap(mapName);
        PlayerPrefs.SetString("MapLastName", mapName);

        // The button stays disabled while the scene loads; Start enables it again whenever this
        // panel starts.
        BtnPlay.interactable = false;
        SceneManager.LoadScene(mapName);
    }

    public void doBtnLeft()
    {
        CurrIdx--;
        // Clamping keeps CurrIdx inside MapElems even if a press arrives at either end.
        CurrIdx = Mathf.Max(CurrIdx, 0);
        
        doUpdateCurrView();
    }

    public void doBtnRight()
    {
        CurrIdx++;
        CurrIdx = Mathf.Min( CurrIdx, MapElems.Length - 1);

        doUpdateCurrView();
    }
}
