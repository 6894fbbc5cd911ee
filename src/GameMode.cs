/*
 * Provides the shared round flow for the game modes. InitGame gathers the scene's spawn points,
 * loads the data tables and resets the counters. StartGame marks play as begun and runs
 * RestartGame, which counts the round, stores the lifetime round count and zooms the camera.
 * Subclasses supply bot creation, spawn point choice, death handling and kick handling through the
 * abstract members, and they call doBotSpawn to build a controller with a team and a color.
 * crPlayer and currSkinIdx carry color state between randomSkinColor and doBotSpawn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class GameMode : MonoEnhance {

    public bool bTeamGame;

    [SerializeField]
    protected GameObject PrefabPlayer;
    [SerializeField]
    protected GameObject PrefabOther;
    [SerializeField]
    protected GameObject AllPawnContainer;
    /// <summary>
    /// Color of the local player. AI colors are redrawn until they differ from it, and doBotSpawn
    /// overwrites it whenever a local player is spawned.
    /// </summary>
    protected Color crPlayer = Color.black;
    /// <summary>
    /// Running index passed to DataTable.RandomAIColor. InitGame seeds it with a value from 0 to 9,
    /// and each AI color draw advances it by one or more.
    /// </summary>
    protected int currSkinIdx = 0;
    protected bool hasBegunPlay = false;
    protected DateTime roundStartTime;

    /// <summary>
    /// Rounds started since StartGame. StartGame sets it to -1 and RestartGame adds one, so the
    /// first round is 0.
    /// </summary>
    protected int begunPlayCount = 0;
    public List<SpawnPoint> AllSpawnPoss {
        get;
        protected set;
    }

    public List<AIController> AllControllers {
        get;
        protected set;
    }

    public AIPlayer thisPlayer
    {
        get;
        protected set;
    }

    public int BegunPlayCount
    {
        get { return begunPlayCount; }
    }

    public int KilledAICount
    {
        get;
        protected set;
    }

    public int KilledAgentCount
    {
        get;
        protected set;
    }

    public int TotalBegunPlayCount
    {
        get;
        protected set;
    }

    public virtual void InitGame()
    {
        AllSpawnPoss = new List<SpawnPoint>();
        // Kept in FindObjectsOfType scene order. Capture and FreeAll shuffle this list; TD and
        // Tutorial use it in scene order.
        SpawnPoint[] tmpSpawnPos = FindObjectsOfType<SpawnPoint>();
        foreach(SpawnPoint sp in tmpSpawnPos)
        {
            AllSpawnPoss.Add(sp);
        }

        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();
        Singleton<TTrade_DataTable>.Instance.LoadAllTable();

        AllControllers = new List<AIController>();
        KilledAICount = 0;
        KilledAgentCount = 0;

        currSkinIdx = UnityEngine.Random.Range(0, 10);
        crPlayer = Color.black;
        hasBegunPlay = false;

        // Lifetime round count read from DataTable. RestartGame adds one per round and writes the
        // new value back.
        TotalBegunPlayCount = Singleton<DataTable>.Instance.GetTotalBegunPlayCount();
    }

    public virtual void StartGame()
    {
        hasBegunPlay = true;
        begunPlayCount = -1;
        RestartGame();
    }

    public virtual void RestartGame()
    {
        begunPlayCount += 1;
        TotalBegunPlayCount += 1;
        Singleton<DataTable>.Instance.SetTotalBegunPlayCount(TotalBegunPlayCount);

        KilledAICount = 0;
        KilledAgentCount = 0;
        roundStartTime = DateTime.Now;

        // Zooms the main camera to the minimum orthographic size over 0.5 seconds at the start of
        // each round.
        TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, GlobalConst.CAMERA_MIN_SIZE);
    }
    public virtual void OverGame()
    {
    }

    public virtual void RestartPlayer(AIController aiCtrl)
    {
        // Neutral controllers keep their current Location. Other controllers are moved to the
        // point the subclass chooses, and they stay where they were if it returns null.
        if (!aiCtrl.IsNeutralControll)
        {
            //從新設定座標
            SpawnPoint spawnPoint = getSpawnPoint(aiCtrl.TeamID, aiCtrl.IsLocalControll);

            if (null != spawnPoint)
            {
                aiCtrl.Location = spawnPoint.GetSpawnPos();
            }
        }

        // Respawn runs after placement, so the controller comes back at the new Location before
        // listeners hear of the restart.
        aiCtrl.Respawn();

        //通知其他監聽者，我重生了，需要相對應的處理
        Messenger<AIController>.Broadcast(MessageTypes.PlayerRestart, aiCtrl, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Listeners are notified before doKickPlayer runs, so they see the controller before the
    /// mode-specific handling despawns or queues it.
    /// </summary>
    public virtual void KickPlayer(AIController aiCtrl)
    {
        //通知其他監聽者，我被踢了，需要相對應的處理
        Messenger<AIController>.Broadcast(MessageTypes.PlayerKick, aiCtrl, MessengerMode.DONT_REQUIRE_LISTENER);

        //執行對應當時環境的動作
        doKickPlayer(aiCtrl);
    }

    /// <summary>
    /// The local player draws from RandomPlayerColor. Other controllers draw with the rolling
    /// currSkinIdx and retry until the color differs from crPlayer. For example, if index 3 returns
    /// the player's color, the loop moves on to index 4.
    /// </summary>
    protected Color randomSkinColor(int TeamID, bool isLocalPlayer)
    {
        Color resColor = Color.white;
        if (isLocalPlayer)
        {
            resColor = Singleton<DataTable>.Instance.RandomPlayerColor();
        }
        else
        {
            while (true)
            {
                resColor = Singleton<DataTable>.Instance.RandomAIColor(currSkinIdx++);
                if (resColor != crPlayer)
                    break;
            }
        }

        return resColor;
    }

    protected virtual Color getSkinColor(int TeamID, bool isLocalPlayer)
    {
        return randomSkinColor(TeamID, isLocalPlayer);
    }

    protected virtual AIController doBotSpawn(int TeamID, bool isLocalPlayer)
    {
        // Spawns the pawn at the origin with no rotation; RestartPlayer moves it later.
        // isLocalPlayer picks which prefab is used.
        GameObject go = (GameObject)Instantiate(isLocalPlayer ? PrefabPlayer : PrefabOther, Vector3.zero, Quaternion.identity);

        if( null != go )
        {
            go.SetActive(true);
            AIController aiCtrl = go.GetComponent<AIController>();
            if( null != AllPawnContainer )
            {
                // Passing false keeps the local transform values, so the pawn is placed relative
                // to the container.
                aiCtrl.transform.SetParent(AllPawnContainer.transform, false);
            }
            aiCtrl.TeamID = TeamID;
            aiCtrl.TeamColor = getSkinColor(TeamID, isLocalPlayer);
            if (isLocalPlayer) {
                // Stored so that later AI draws in randomSkinColor avoid the player's color.
                crPlayer = aiCtrl.TeamColor;
            }
            return aiCtrl;
        }

        return null;
    }

    public abstract void InitBots();
    protected abstract SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl);
    public abstract void OnAgentDie(AAgent aAgent, AAgent aKiller);
    public abstract void OnPlayerDie(AIController aiCtrl, AIController aiKiller);
    protected abstract void doKickPlayer(AIController aiCtrl);
}
