/*
 * Runs a round in which the local player and AI robots of three difficulty tiers spawn across
 * shuffled spawn points, with bot levels set relative to the player. InitGame shuffles the points
 * and builds one color per team ahead of time. StartGame spawns the player through RestartGame
 * before InitBots spawns the bots, because bot levels read thisPlayer.CurrentLevel. Kicked bots
 * and neutrals go into regeneration queues, which the doBotRespawn coroutine drains every
 * RegenerationTime seconds, rescaling each returning bot's level, troops, score and strength.
 * Kicking the local player ends the game with a GameOver message carrying its level and kill
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameMode_Capture : GameMode {

    /// <summary>
    /// Next team ID to hand to a spawned bot. InitBots sets it to 2 and each spawned bot takes one,
    /// so every bot gets its own color slot.
    /// </summary>
    protected int currTeamID = -1;
    /// <summary>
    /// Point last given to the local player. getSpawnPoint steers bots away from it while more than
    /// one point exists.
    /// </summary>
    protected SpawnPoint playerSpawnPos = null;

    /// <summary>
    /// Index 0 holds the player's color and indices 1 through MaxEnemiesNums hold the AI colors;
    /// getSkinColor indexes it by team.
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
        // Fisher–Yates shuffle from the end of the list. With zero or one point the loop does not
        // run.
        for (int i = nMax - 1; i > 0; --i)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            SpawnPoint e = AllSpawnPoss[i];
            AllSpawnPoss[i] = AllSpawnPoss[j];
            AllSpawnPoss[j] = e;
        }

        // Cleared so that a player point from an earlier shuffle no longer blocks bots.
        playerSpawnPos = null;
    }

    protected void initSpawnColor()
    {
        allSkinColors = new List<Color>();

        // crPlayer is set before the AI draws, so every AI color in the list differs from it.
        crPlayer = randomSkinColor(GlobalConst.TEAM_PLAYER, true);
        allSkinColors.Add(crPlayer);

        for (int i=0; i<MaxEnemiesNums; ++i)
        {
            // Passes team IDs 2 through MaxEnemiesNums+1. With the default of 31, the list holds
            // 32 colors.
            allSkinColors.Add(randomSkinColor(1+i+1, false));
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
        InitBots();
    }

    public override void RestartGame()
    {
        base.RestartGame();
        // The previous round's player is removed from AllControllers and destroyed, and a new one
        // is spawned for each round.
        if (null != thisPlayer) {
            AllControllers.Remove(thisPlayer);
            Destroy(thisPlayer.gameObject);
        }

        AIController aiCtrl = doBotSpawn(GlobalConst.TEAM_PLAYER, true);
        if (null != aiCtrl) {
            thisPlayer = aiCtrl as AIPlayer;
            AllControllers.Add(thisPlayer);
            RestartPlayer(thisPlayer);
        }
        // Every barrack found in the scene is respawned each round.
        respawnAllBarracks();
    }

    public override void OverGame()
    {
        base.OverGame();
    }

    protected int calcPercent(float aV)
    {
        // Rounds up, so any positive fraction of a positive count gives at least 1. For example,
        // 10 * 0.1 = 1 and 10 * 0.4 = 4.
        return Mathf.CeilToInt(InitialEnemiesNums * aV);
    }

    public override void InitBots()
    {
        this.RegenAIQueues = new List<AIController>();
        this.RegenNeutralQueues = new List<AINeutral>();

        if (0 < InitialEnemiesNums)
        {
            // Random.Range(int,int) excludes the max, so equal bounds return that bound. With 4
            // enemies: hardNum = max(1, Range(1,1)) = 1, middleNum = max(1, Range(1,2)) = 1,
            // lowNum = 2.
            int hardNum = Mathf.Max(1, UnityEngine.Random.Range(calcPercent(0.1f), calcPercent(0.2f)));
            int middleNum = Mathf.Max(1, UnityEngine.Random.Range(calcPercent(0.2f), calcPercent(0.4f)));
            int hardAndMiddleNum = (hardNum + middleNum);
            // With 10 enemies, hardNum = Range(1,2) = 1 and middleNum = Range(2,4) = 2 or 3, so
            // lowNum is 7 or 6. With 1 or 2 enemies, lowNum comes out as -1 or 0, and no low bots
            // spawn.
            int lowNum = (InitialEnemiesNums - hardAndMiddleNum);
            currTeamID = 2;
            this.doBotInitSpawn(hardNum, (int)AIRobot.EAI_TYPE.VARY_HARD);
            this.doBotInitSpawn(middleNum, (int)AIRobot.EAI_TYPE.MIDDILE);
            this.doBotInitSpawn(lowNum, (int)AIRobot.EAI_TYPE.LOW);
        }

        // Started on each InitBots call. The coroutine loops without end.
        StartCoroutine(this.doBotRespawn());
    }

    protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
    {
        if (!NeedRandomPos)
        {
            // Team IDs below TEAM_PLAYER are raised to it before matching.
            teamID = Mathf.Max(teamID, GlobalConst.TEAM_PLAYER);
            foreach (SpawnPoint sp in AllSpawnPoss)
            {
                if (sp.TeamID == teamID)
                    return sp;
            }
        }

        // Fallback used when NeedRandomPos is set or no point carries the team's ID. It takes the
        // front point and moves it to the back, so successive calls cycle through the shuffled
        // order.
        int chkN = AllSpawnPoss.Count;
        if (0 < chkN)
        {
            while (true)
            {
                SpawnPoint sp = AllSpawnPoss[0];
                AllSpawnPoss.RemoveAt(0);
                AllSpawnPoss.Add(sp);
                // Bots skip the player's point, unless it is the only one.
                if (!isLocalCtl && sp == playerSpawnPos && 1 < chkN)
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
        // Only kills made by an agent of the local player's controller count. The total is sent in
        // the GameOver message.
        if (null != aKiller && null != aKiller.Controller && aKiller.Controller.IsLocalControll)
        {
            KilledAgentCount += 1;
        }
    }

    public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
    {
    }

    protected override void doKickPlayer(AIController aiCtrl)
    {
        aiCtrl.Despawned();
        // A controller that is already queued is not added again. Neutrals are stamped with
        // Time.time before queueing, and doBotRespawn later passes the current Time.time to
        // IsReady_Regeneration.
        if (aiCtrl.IsNeutralControll)
        {
            AINeutral aNeutral = aiCtrl as AINeutral;
            if (null != aNeutral && !RegenNeutralQueues.Contains(aNeutral))
            {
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
            // The delegate reads thisPlayer and KilledAgentCount when it runs, not at the moment
            // of the kick.
            StartCoroutine(doDelayAction(0.5f,
                delegate ()
                {
                    Messenger<int, int>.Broadcast(MessageTypes.GameOver, thisPlayer.CurrentLevel, KilledAgentCount);
                }));
        }
    }

    protected override Color getSkinColor(int TeamID, bool isLocalPlayer)
    {
        // Team 2 maps to index 1, the first AI color. With 32 entries, team 33 wraps to index 0.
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
                // AiType must be set before doBot_AdjustLevel, which picks the level range by
                // type.
                aBot.AiType = (AIRobot.EAI_TYPE)aType;

                RestartPlayer(newBot);
                doBot_AdjustLevel(aBot);
            }
        }
    }

    protected IEnumerator doBotRespawn()
    {
        while (true)
        {
            // Each pass waits RegenerationTime first, so nothing respawns sooner than 5 seconds
            // with the default.
            yield return new WaitForSeconds(RegenerationTime);

            if (0 < RegenNeutralQueues.Count)
            {
                float ctrTime = Time.time;
                for (int i = 0; i < RegenNeutralQueues.Count; ++i)
                {
                    AINeutral aNeutral = RegenNeutralQueues[i];
                    if (aNeutral.IsReady_Regeneration(ctrTime))
                    {
                        // Ready entries are set to null in place and removed after the loop, so
                        // indices stay valid while iterating.
                        RegenNeutralQueues[i] = null;
                        aNeutral.DoRegeneration(true);
                        RestartPlayer(aNeutral);
                    }
                }
                RegenNeutralQueues.RemoveAll(ic => null == ic);
            }

            //檢查是否有隊列復活
            if (0 < RegenAIQueues.Count)
            {
                // With 31, waterNum is 15. A shorter queue respawns one bot per pass, down to
                // Count-1. A queue of 15 or more drains to 7 in the same pass; for example, 20
                // queued gives 13 respawns.
                int waterNum = Mathf.FloorToInt(MaxEnemiesNums * 0.5f);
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
                        this.doBot_AdjustLevel(aiCtrl as AIRobot);
                    }
                }
            }
        }
    }

    protected void doBot_AdjustLevel(AIRobot aRobot)
    {
        // Order matters here. The troop step compares the target with the player's level, and the
        // score step uses the bot's level before any upgrade. AddLevels then runs once per missing
        // level, and the strength check comes after it.
        int newLevel = doBot_CalcAdjustLevel(aRobot);
        this.doBot_AdjustTroops(aRobot, newLevel);
        this.doBot_AdjustScore(aRobot);

        // A bot already at or above newLevel is never lowered.
        for (int i=aRobot.CurrentLevel; i<newLevel; ++i)
        {
            aRobot.UpgradeComp.AddLevels(1);
        }

        this.doBot_AdjustStrength(aRobot);
    }

    protected void doBot_AdjustScore(AIRobot aRobot)
    {
        int angle = UnityEngine.Random.Range(0, 90);
        float sine = Mathf.Sin(angle * Mathf.PI / 180f);
        // Range(200,1000) gives 200 to 999, and the sine of 0 to 89 degrees lies in [0, 1). For
        // example, 600 at 30 degrees gives 300, and at level 4 the score is 300 * 4 * 5 = 6000.
        float score = UnityEngine.Random.Range(200, 1000) * sine;
        aRobot.ScoreComp.SetCurrentScore((int)(score * aRobot.CurrentLevel * 5f), false);
    }

    protected void doBot_AdjustTroops(AIRobot aRobot, int newLevel)
    {
        int deltaLevel = newLevel - this.thisPlayer.CurrentLevel;
        if (0 < deltaLevel)
        {
            // Adds one soldier per 3 levels above the player, capped by the free troop room. For
            // example, a target of 18 with the player at 12 gives 2. A bot at or over its limit
            // gets none.
            deltaLevel = Mathf.Min(deltaLevel / 3, (aRobot.ReasearchComp.TroopsUpperLimit - aRobot.TeamPopulationCount));
            for (int i = 0; i < deltaLevel; ++i)
            {
                int soldierType = aRobot.ReasearchComp.CanBecomeFirebat ? 1 : 0;
                aRobot.AddSoldier(soldierType);
            }
        }
    }

    protected void doBot_AdjustStrength(AIRobot aRobot)
    {
        int roll = UnityEngine.Random.Range(0, 100);
        // One roll serves both checks, so each has a 20% chance, and a bot that meets both
        // conditions gets two extra soldiers.
        if (20 > roll && aRobot.AiType == AIRobot.EAI_TYPE.VARY_HARD && 9 <= aRobot.CurrentLevel)
        {
            aRobot.AddSoldier(6);
        }

        if (20 > roll && AIRobot.EAI_TYPE.MIDDILE <= aRobot.AiType && 9 <= aRobot.CurrentLevel)
        {
            // Range(7,9) yields type 7 or 8.
            int soldierType = UnityEngine.Random.Range(7, 9);
            aRobot.AddSoldier(soldierType);
        }
    }

    protected int doBot_CalcAdjustLevel(AIRobot aRobot)
    {
        //當前等級
        int playerLevel = thisPlayer.CurrentLevel, newLevel = playerLevel;
        // Level scale: roundLevel is 1 up to player level 4, then playerLevel/5+1. Player level 12
        // gives roundLevel = 3, so very-hard bots land at 18 or 21.
        int roundLevel = (playerLevel <= 3) ? 1 : ((playerLevel / 5) + 1);
        switch (aRobot.AiType)
        {
            case AIRobot.EAI_TYPE.VARY_HARD:
                // Very hard bots get 6 or 7 times roundLevel.
                newLevel = UnityEngine.Random.Range(6, 8) * roundLevel;
                break;
            case AIRobot.EAI_TYPE.MIDDILE:
                // Middle bots get 1 to playerLevel while the player is at level 3 or below, and
                // otherwise 3 to 5 times roundLevel.
                newLevel = (playerLevel <= 3) ? UnityEngine.Random.Range(1, playerLevel + 1) : UnityEngine.Random.Range(3, 6) * roundLevel;
                break;
            default:
                // Easy bots: Range(1,3)*roundLevel while roundLevel ≤ 2, otherwise 3..5 times
                // (roundLevel-1). Player level 15 gives roundLevel = 4 and 9..15.
                newLevel = (roundLevel <= 2) ? UnityEngine.Random.Range(1, 3) * roundLevel : UnityEngine.Random.Range(3, 6) * (roundLevel - 1);
                break;
        }

        //限制等級，不超過某個範圍
        newLevel = Mathf.Min(newLevel, GlobalConst.MAX_LEVELS);
        return newLevel;
    }
}
