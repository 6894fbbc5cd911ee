/*
 * Runs a free-for-all round in which the local player, the scene's neutrals and tiered AI robots
 * spawn over shuffled points. Every time a bot restarts, it is re-leveled, gets BuildNoticeds and
 * has its thinker reset. StartGame respawns the neutrals, spawns the player through RestartGame
 * and then lets InitBots spawn the bots, whose levels read thisPlayer.CurrentLevel. Kicks fill
 * regeneration queues that the doBotRespawn coroutine drains every RegenerationTime seconds, one
 * bot per second, and the overridden RestartPlayer applies the adjustment to each. Kicking the
 * local player ends the round with a GameOver message carrying its level and kill count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameMode_FreeAll : GameMode {

    /// <summary>
    /// Next team ID for a new bot, starting at 2 in InitBots. Each bot takes one, so each gets its
    /// own entry in allSkinColors.
    /// </summary>
    protected int currTeamID = -1;
    protected SpawnPoint playerSpawnPos = null;

    /// <summary>
    /// Holds the player's color at index 0, then one AI color per possible enemy; getSkinColor maps
    /// team IDs into it.
    /// </summary>
    protected List<Color> allSkinColors;
    [SerializeField]
    protected int MaxEnemiesNums = 31;
    [SerializeField]
    protected int InitialEnemiesNums = 4;
    [SerializeField]
    protected float RegenerationTime = 5f;
    [SerializeField]
    protected bool NeedRandomPos = false;
    /// <summary>
    /// Selects the BuildNoticeds method for bots: true passes 0 and false passes 1.
    /// </summary>
    [SerializeField]
    protected bool AINoticedNearest = false;

    protected List<AIController> RegenAIQueues;
    protected List<AINeutral> RegenNeutralQueues;

    public override void InitGame()
    {
        base.InitGame();
        initSpawnPos();
        initSpawnColor();
    }

    protected void initSpawnPos()
    {
        int nMax = AllSpawnPoss.Count;
        // Fisher–Yates shuffle. Lists of zero or one point are left as they are.
        for (int i = nMax - 1; i > 0; --i)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            SpawnPoint e = AllSpawnPoss[i];
            AllSpawnPoss[i] = AllSpawnPoss[j];
            AllSpawnPoss[j] = e;
        }

        playerSpawnPos = null;
    }

    protected void initSpawnColor()
    {
        allSkinColors = new List<Color>();

        // Drawn first so that the AI colors that follow all differ from it.
        crPlayer = randomSkinColor(GlobalConst.TEAM_PLAYER, true);
        allSkinColors.Add(crPlayer);

        for (int i = 0; i < MaxEnemiesNums; ++i)
        {
            allSkinColors.Add(randomSkinColor(1 + i + 1, false));
        }
    }

    protected void respawnAllBarracks()
    {
        ABarrack[] barracks = FindObjectsOfType<ABarrack>();
        foreach (ABarrack b in barracks)
        {
            b.Respawn();
        }
    }

    public override void StartGame()
    {
        base.StartGame();
        // Neutrals are respawned before the player and the bots are placed.
        doInitNeutralBots();
        InitBots();
    }

    public override void RestartGame()
    {
        base.RestartGame();
        if (null != thisPlayer)
        {
            // This only notifies listeners. doKickPlayer is not run, so the old player is not
            // queued and no GameOver is sent.
            Messenger<AIController>.Broadcast(MessageTypes.PlayerKick, thisPlayer, MessengerMode.DONT_REQUIRE_LISTENER);
            AllControllers.Remove(thisPlayer);
            Destroy(thisPlayer.gameObject);
        }

        AIController aiCtrl = doBotSpawn(GlobalConst.TEAM_PLAYER, true);
        if (null != aiCtrl)
        {
            thisPlayer = aiCtrl as AIPlayer;
            AllControllers.Add(thisPlayer);
            RestartPlayer(thisPlayer);
        }
        // Every barrack in the scene is respawned each round.
        respawnAllBarracks();
    }

    public override void OverGame()
    {
        base.OverGame();
    }

    protected int calcPercent(float aV)
    {
        // Rounds up: with 4 enemies, 0.1 gives 1 and 0.4 gives 2.
        return Mathf.CeilToInt(InitialEnemiesNums * aV);
    }

    protected void doInitNeutralBots()
    {
        AINeutral[] allNeutrals = FindObjectsOfType<AINeutral>();
        foreach(AINeutral n in allNeutrals)
        {
            n.Respawn();
        }
    }

    public override void InitBots()
    {
        this.RegenAIQueues = new List<AIController>();
        this.RegenNeutralQueues = new List<AINeutral>();

        if (0 < InitialEnemiesNums)
        {
            int hardNum = Mathf.Max(1, UnityEngine.Random.Range(calcPercent(0.1f), calcPercent(0.2f)));
            int middleNum = Mathf.Max(1, UnityEngine.Random.Range(calcPercent(0.2f), calcPercent(0.4f)));
            int hardAndMiddleNum = (hardNum + middleNum);
            // lowNum takes the rest. It is zero or negative for one or two enemies, and then no
            // low bots spawn.
            int lowNum = (InitialEnemiesNums - hardAndMiddleNum);
            currTeamID = 2;
            this.doBotInitSpawn(hardNum, (int)AIRobot.EAI_TYPE.VARY_HARD);
            this.doBotInitSpawn(middleNum, (int)AIRobot.EAI_TYPE.MIDDILE);
            this.doBotInitSpawn(lowNum, (int)AIRobot.EAI_TYPE.LOW);
        }

        // Started each time InitBots runs. The coroutine loops without end.
        StartCoroutine(this.doBotRespawn());
    }

    protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
    {
        if (!NeedRandomPos)
        {
            teamID = Mathf.Max(teamID, GlobalConst.TEAM_PLAYER);
            foreach (SpawnPoint sp in AllSpawnPoss)
            {
                if (sp.TeamID == teamID)
                    return sp;
            }
        }

        // Fallback used when NeedRandomPos is set or no point carries the team ID. It rotates the
        // front point to the back and uses it, skipping the local player's point for bots.
        int chkN = AllSpawnPoss.Count;
        if (0 < chkN)
        {
            while (true)
            {
                SpawnPoint sp = AllSpawnPoss[0];
                AllSpawnPoss.RemoveAt(0);
                AllSpawnPoss.Add(sp);
                if (!isLocalCtl && sp == playerSpawnPos)
                    continue;

                if (isLocalCtl)
                    playerSpawnPos = sp;
                return sp;
            }
        }
        return null;
    }

    public override void OnAgentDie(AAgent aAgent, AAgent aKiller)
    {
        // Counts only kills made by an agent of the local player's controller.
        if (null != aKiller && null != aKiller.Controller && aKiller.Controller.IsLocalControll)
        {
            KilledAgentCount += 1;
        }
    }

    public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
    {
    }

    public override void RestartPlayer(AIController aiCtrl)
    {
        // base.RestartPlayer runs first, so the PlayerRestart broadcast has already gone out with
        // the bot placed but not yet leveled.
        base.RestartPlayer(aiCtrl);
        // Only controllers that are neither neutral nor local and are AIRobots get adjusted. This
        // runs on the first spawn from doBotInitSpawn and on every respawn.
        if (null != aiCtrl && (!aiCtrl.IsNeutralControll && !aiCtrl.IsLocalControll))
        {
            AIRobot aRobot = aiCtrl as AIRobot;
            if (null != aRobot)
            {
                int method = AINoticedNearest ? 0 : 1;
                aRobot.BuildNoticeds(method);

                //調整等級
                doBot_AdjustLevel(aRobot);

                //調整AI
                AIThinkHelper.Resetup_FreeAll(aRobot.ThinkerPtr);
            }
        }
    }

    protected override void doKickPlayer(AIController aiCtrl)
    {
        aiCtrl.Despawned();
        if (aiCtrl.IsNeutralControll)
        {
            AINeutral aNeutral = aiCtrl as AINeutral;
            if (null != aNeutral && !RegenNeutralQueues.Contains(aNeutral))
            {
                // Neutrals are stamped with Time.time and queued only once. doBotRespawn checks
                // IsReady_Regeneration against the time of each pass.
                aNeutral.SetRegeneration(Time.time);
                this.RegenNeutralQueues.Add(aNeutral);
            }
        }
        else if (!aiCtrl.IsLocalControll && !RegenAIQueues.Contains(aiCtrl))
        {
            //將AI加入排隊隊列：重生AI
            this.RegenAIQueues.Add(aiCtrl);
        }

        if (aiCtrl.IsLocalControll)
        {
            // GameOver reads thisPlayer and KilledAgentCount when the delayed delegate runs.
            StartCoroutine(doDelayAction(0.5f,
                delegate ()
                {
                    Messenger<int, int>.Broadcast(MessageTypes.GameOver, thisPlayer.CurrentLevel, KilledAgentCount);
                }));
        }
    }

    protected override Color getSkinColor(int TeamID, bool isLocalPlayer)
    {
        // Team 2 maps to index 1, the first AI color. With the default 32 entries, team 33 wraps
        // back to index 0.
        int colorIdx = (TeamID - 1) % allSkinColors.Count;
        return allSkinColors[colorIdx];
    }

    protected void doBotInitSpawn(int aNum, int aType)
    {
        for (int i = 0; i < aNum; ++i)
        {
            AIController newBot = doBotSpawn(currTeamID++, false);
            AIRobot aBot = newBot as AIRobot;
            if (null != newBot)
            {
                AllControllers.Add(newBot);
                // AiType is set before RestartPlayer because the override picks the bot's level by
                // its type.
                aBot.AiType = (AIRobot.EAI_TYPE)aType;

                RestartPlayer(newBot);
            }
        }
    }

    protected IEnumerator doBotRespawn()
    {
        while (true)
        {
            yield return new WaitForSeconds(RegenerationTime);

            //檢查是否有隊列復活
            if (0 < RegenNeutralQueues.Count)
            {
                float ctrTime = Time.time;
                for (int i = 0; i < RegenNeutralQueues.Count; ++i)
                {
                    AINeutral aNeutral = RegenNeutralQueues[i];
                    if (aNeutral.IsReady_Regeneration(ctrTime))
                    {
                        RegenNeutralQueues[i] = null;
                        aNeutral.DoRegeneration(true);
                        // The override skips neutrals, so only the base placement and broadcast
                        // apply to them.
                        RestartPlayer(aNeutral);
                    }
                }
                RegenNeutralQueues.RemoveAll(ic => null == ic);
            }

            if (0 < RegenAIQueues.Count)
            {
                // With 31, waterNum is 12. A queue of 12 or more is drained down to 6.
                int waterNum = Mathf.FloorToInt(MaxEnemiesNums * 0.4f);
                // Below waterNum, one bot is restarted per pass. At or above it, the queue is
                // drained down to waterNum/2.
                int waterBit = (RegenAIQueues.Count - 1);

                //大於waterNum，每次數量壓到 waterNum*1/2
                if (RegenAIQueues.Count >= waterNum)
                {
                    waterBit = waterNum / 2;
                }

                //最多重生到waterBit的數量
                while (RegenAIQueues.Count > waterBit)
                {
                    AIController aiCtrl = RegenAIQueues[0];
                    RegenAIQueues.RemoveAt(0);
                    if (null != aiCtrl)
                    {
                        this.RestartPlayer(aiCtrl);
                    }

                    // One restart per second. Kicks during these waits can lengthen the queue, and
                    // the loop continues until Count reaches waterBit.
                    yield return new WaitForSeconds(1f);
                }
            }
        }
    }

    protected void doBot_AdjustLevel(AIRobot aRobot)
    {
        int newLevel = doBot_CalcAdjustLevel(aRobot);
        this.doBot_AdjustTroops(aRobot, newLevel);
        // The score here scales with the target level, not the bot's current level.
        this.doBot_AdjustScore(aRobot, newLevel);

        // Levels are added one at a time. A bot already at or above the target keeps its level.
        for (int i = aRobot.CurrentLevel; i < newLevel; ++i)
        {
            aRobot.UpgradeComp.AddLevels(1);
        }

        this.doBot_AdjustStrength(aRobot);
    }

    protected void doBot_AdjustScore(AIRobot aRobot, int newLevel)
    {
        int angle = UnityEngine.Random.Range(0, 90);
        float sine = Mathf.Sin(angle * Mathf.PI / 180f);
        // The base of 50 to 299 is multiplied by the sine of 0 to 89 degrees. For example, 200 at
        // 30 degrees gives 100, and at level 6 the score is 100 * 6 * 5 = 3000.
        float score = UnityEngine.Random.Range(50, 300) * sine;
        aRobot.ScoreComp.SetCurrentScore((int)(score * newLevel * 5f), false);
    }

    protected void doBot_AdjustTroops(AIRobot aRobot, int newLevel)
    {
        int deltaLevel = newLevel - this.thisPlayer.CurrentLevel;
        if (0 < deltaLevel)
        {
            // Adds one soldier per 3 levels above the player, capped by the remaining troop room.
            // For example, a target of 14 over a player at 5 gives 3.
            deltaLevel = Mathf.Min(deltaLevel / 3, (aRobot.ReasearchComp.TroopsUpperLimit - aRobot.TeamPopulationCount));
            for (int i = 0; i < deltaLevel; ++i)
            {
                int soldierType = aRobot.ReasearchComp.CanBecomeFirebat ? 1 : 0;
                aRobot.AddSoldier(soldierType);
            }
        }
    }

    /// <summary>
    /// No extra soldiers are added in this mode.
    /// </summary>
    protected void doBot_AdjustStrength(AIRobot aRobot)
    {
    }

    protected int doBot_CalcAdjustLevel(AIRobot aRobot)
    {
        //當前等級
        int playerLevel = thisPlayer.CurrentLevel, newLevel = playerLevel;
        // roundLevel is 1 through player level 4, then playerLevel/5+1. For example, it is 2 at
        // levels 5 to 9 and 3 at levels 10 to 14.
        int roundLevel = (playerLevel <= 3) ? 1 : ((playerLevel / 5) + 1);
        switch (aRobot.AiType)
        {
            case AIRobot.EAI_TYPE.VARY_HARD:
                // Very hard bots get 6 or 7 times roundLevel, for example 12 or 14 at player level
                // 7.
                newLevel = UnityEngine.Random.Range(6, 8) * roundLevel;
                break;
            case AIRobot.EAI_TYPE.MIDDILE:
                // Middle bots get 1 to playerLevel at player level 3 or below, and otherwise 3 to
                // 5 times roundLevel.
                newLevel = (playerLevel <= 3) ? UnityEngine.Random.Range(1, playerLevel + 1) : UnityEngine.Random.Range(3, 6) * roundLevel;
                break;
            default:
                // Low bots get 1 or 2 times roundLevel up to roundLevel 2, then 3 to 5 times
                // roundLevel-1.
                newLevel = (roundLevel <= 2) ? UnityEngine.Random.Range(1, 3) * roundLevel : UnityEngine.Random.Range(3, 6) * (roundLevel - 1);
                break;
        }

        // Unlike Capture there is no cap at GlobalConst.MAX_LEVELS, so high player levels give
        // very-hard bots well above it.
        return newLevel;
    }
}
