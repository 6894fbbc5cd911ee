/*
 * Runs a tower-defence style round. RestartGame replaces the local player, respawns every barrack
 * and starts a coroutine that spawns one enemy controller per wave. Each wave controller is
 * registered in AllControllers and passed through RestartPlayer, which scales its level, troops
 * and score from the local player's current level, so thisPlayer must be set before any wave
 * spawns. Kills by locally controlled agents are counted and sent in the game-over message when
 * doKickPlayer removes the local player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;					// HashSet!
using PathFinder2D;

/*
GameMode
Game mode framework
*/
public class GameMode_TD : GameMode
{
	[System.Serializable]
	public class TWaveElems
	{
		public int					StartWave;
		public bool					AddDiff;
		public float				WaveTime;
		public Vector3[]			WaveMaxMins;
	}
	//
	//
	//
	public int						CurrentWaves				= 0;
    [SerializeField]
	protected TWaveElems[]			AllWaveElems				= null;
	public int						MaxWaveNums					= -1;

	protected List<AIRobot>			AllWaveRobots				= null;
	protected int					currTeamID					= -1;
	
	protected void respawnAllBarracks()
	{
		ABarrack[] allBarracks 	= UnityEngine.Object.FindObjectsOfType<ABarrack>();
		foreach (ABarrack barr in allBarracks)
		{
			barr.Respawn();
		}
	}
	//
	// Restart Game
	//
	public override void RestartGame()
	{
		base.RestartGame();
		
		if (null != thisPlayer)
		{
			// The old player is announced as kicked while it is still registered, and only then
			// removed and destroyed.
			Messenger<AIController>.Broadcast(MessageTypes.PlayerKick, thisPlayer, MessengerMode.DONT_REQUIRE_LISTENER);
			AllControllers.Remove(thisPlayer);
			Destroy(thisPlayer.gameObject);
		}
		
		AIController aiPlayer 					= doBotSpawn(GlobalConst.TEAM_PLAYER, true);
		if (null != aiPlayer)
		{
			thisPlayer 							= aiPlayer as AIPlayer;
			AllControllers.Add(thisPlayer);
			RestartPlayer(thisPlayer);
		}

        currTeamID                              = 2;
		respawnAllBarracks();
		// Starts the wave coroutine; the first wave arrives 3 seconds later.
		InitBots();

        TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, 6.0f);
    }
	//
	//
	//
	protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
	{
		// An empty spawn list returns null. A local controller takes the first primary point in
		// list order. Any other controller, or a local one when no point is primary, draws random
		// indices until it hits a non-primary point.
		SpawnPoint result						= null;
		int count 								= AllSpawnPoss.Count;
		if (0 < count)
		{
			if (isLocalCtl)
			{
				foreach(SpawnPoint sp in AllSpawnPoss)
				{
					if (sp.IsPrimary)
					{
						result					= sp;
						break;			
					}
				}
			}

			while (null == result)
			{
				int index 						= UnityEngine.Random.Range(0, count);
				if (AllSpawnPoss[index].IsPrimary)
				{
				}
				else
				{
					result						= AllSpawnPoss[index];
				}
			}
		}
		
		return result;
	}
	//
	//
	//
	public override void InitBots()
	{
		StartCoroutine( doNextWave() );
	}

	public override void OnAgentDie(AAgent aAgent, AAgent aKiller)
	{
		// Only kills whose killer has a locally controlled controller are counted; the victim is
		// not checked.
		if (null != aKiller && null != aKiller.Controller && aKiller.Controller.IsLocalControll)
		{
			++KilledAgentCount;
		}
	}
	
	public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
	{
	}
	//
	//
	//
	public override void RestartPlayer(AIController aiCtrl)
	{
		base.RestartPlayer(aiCtrl);
		
		// Only non-neutral, non-local AIRobot controllers get scaled. The local player gets just
		// the base restart.
		if (null != aiCtrl && !aiCtrl.IsNeutralControll && !aiCtrl.IsLocalControll)
		{
			AIRobot aiRobot								= aiCtrl as AIRobot;
			if (null != aiRobot)
			{
				// 0 keeps the barracks in scene order instead of shuffling them.
				aiRobot.BuildNoticeds(0);
				
				doBot_AdjustLevel(aiRobot);
				AIThinkHelper.Resetup_TD(aiRobot.ThinkerPtr);
			}
		}
	}
	
	protected override void doKickPlayer(AIController aiCtrl)
	{
		aiCtrl.Despawned();
		if (aiCtrl.IsLocalControll)
		{
			// After half a second the message carries the local player's level and the kill count
			// kept by OnAgentDie.
			StartCoroutine(doDelayAction(0.5f, 
		    () => {
                Messenger<int, int>.Broadcast(MessageTypes.GameOver, thisPlayer.CurrentLevel, KilledAgentCount);
			}));
		}
	}
	//
	//
	//
	protected IEnumerator doNextWave()
	{
		yield return new WaitForSeconds(3.0f);

		int currWave				= 0;
		// At most 70 waves; the gap after each wave cycles 11, 12, 13, 14, 10 seconds, e.g. after
		// wave 4 it is 10 + 5 % 5 = 10.
		while (currWave < 70)
		{
			doSpawnAction(currWave++);

			yield return new WaitForSeconds(10.0f + currWave % 5);
		}
	}

	protected void doSpawnAction(int currWave)
	{
		// Each wave is one controller spawned on team 0 and tinted gray. RestartPlayer scales it
		// before the wave soldiers are added.
		AIController waveBot		= doBotSpawn(0, false);
		if (null != waveBot)
		{
			waveBot.TeamColor		= Color.gray;
			AllControllers.Add(waveBot);
			RestartPlayer(waveBot);
			// Wave n adds n soldiers of type 0 on top of its level-based troops. Wave 0 adds none
			// and wave 5 adds five.
			for (int i = 0; i < currWave; ++i)
			{
				waveBot.AddSoldier(0);
			}

			// The target keeps the bot's own y and zeroes x and z, so every wave heads for the
			// same point.
			Vector3 newDst			= new Vector3(0, waveBot.Location.y, 0); 
			waveBot.AttackToDestination(newDst);
		}
	}
	//
	// Bot Adjustment
	//
#region Bot Adjustment
	protected void doBot_AdjustLevel(AIRobot aRobot)
	{
		int newLevel				= doBot_CalcAdjustLevel(aRobot);

		// Troops and score are set from newLevel first. The robot then gains one level per step
		// from its current level up to newLevel, or none if it is already there. Strength is
		// checked last, so it sees the raised level.
		doBot_AdjustTroops(aRobot, newLevel);
		doBot_AdjustScore(aRobot, newLevel);
		for (int i = aRobot.CurrentLevel; i < newLevel; ++i)
			aRobot.UpgradeComp.AddLevels(1);

		doBot_AdjustStrength(aRobot);
	}

	protected void doBot_AdjustScore(AIRobot aRobot, int newLevel)
	{
        // A random base of 50 to 299 is scaled by the sine of a whole angle from 0 to 89 degrees,
        // then by level times 5, and truncated. For example, angle 30 gives 0.5, base 200 gives
        // 100, and at level 4 the score is 2000.
        int angle                   = UnityEngine.Random.Range(0, 90);
        float sine                  = Mathf.Sin(angle * Mathf.PI / 180.0f);
        float score                 = UnityEngine.Random.Range(50, 300) * sine;
        aRobot.ScoreComp.SetCurrentScore((int)(score * newLevel * 5.0f), false);
	}
	
	protected void doBot_AdjustTroops(AIRobot aRobot, int newLevel)
	{
		// Only a robot above the player's level gets extra soldiers: one per full three levels of
		// difference, capped by its free troop slots. For example, level 18 against 12 gives 2.
		int offsetLevel				= newLevel - thisPlayer.CurrentLevel;
		if (0 < offsetLevel)
		{
			offsetLevel				= (offsetLevel / 3);
			offsetLevel				= Mathf.Min(offsetLevel, aRobot.ReasearchComp.TroopsUpperLimit - aRobot.TeamPopulationCount);
			for(int s = 0; s < offsetLevel; ++s)
			{
				int montype 		= (aRobot.ReasearchComp.CanBecomeFirebat) ? 1 : 0;
				aRobot.AddSoldier(montype);
			}
		}
	}

	protected void doBot_AdjustStrength(AIRobot aRobot)
	{
        // A 20% roll (0 to 19 out of 0 to 99) adds one type-6 soldier, and only to VARY_HARD
        // robots at level 9 or above.
        if (20 > UnityEngine.Random.Range(0,100) && 
            aRobot.AiType == AIRobot.EAI_TYPE.VARY_HARD &&
            9 <= aRobot.CurrentLevel)
		{
            aRobot.AddSoldier(6);
		}
	}
	
	protected int doBot_CalcAdjustLevel(AIRobot aRobot)
	{
		int playerLevel			= thisPlayer.CurrentLevel;
		// This is 1 up to player level 4, then playerLevel / 5 + 1: that gives 2 for levels 5 to 9
		// and 3 for levels 10 to 14.
		int roundLevel			= (playerLevel <= 3) ? 1 : ((playerLevel/5)+1);
		int newLevel			= playerLevel;
		switch (aRobot.AiType)
		{
		// 困難模式
		case AIRobot.EAI_TYPE.VARY_HARD:
			// The int Random.Range excludes its upper bound, so this is 6 or 7 times roundLevel:
			// 18 or 21 at player level 12.
			newLevel 			= Random.Range(6, 8) * roundLevel;
			break;
		// 普通模式
		case AIRobot.EAI_TYPE.MIDDILE:
			// Up to player level 3 the result is 1 up to the player's level. Above that it is 3 to
			// 5 times roundLevel, for example 6 to 10 at level 7.
			if (playerLevel <= 3)
				newLevel		= Random.Range(1, playerLevel+1);
			else
				newLevel		= Random.Range(3, 6) * roundLevel;
			break;
		// 簡單模式
		default:
			// While roundLevel is at most 2 (player level up to 9) the result is 1 or 2 times
			// roundLevel. Beyond that it is 3 to 5 times roundLevel minus one, for example 6 to 10
			// at level 10.
			if (roundLevel <= 2)
				newLevel		= Random.Range(1, 3) * roundLevel;
			else
				newLevel		= Random.Range(3, 6) * (roundLevel-1);
			break;
		}
		return 					newLevel;
	}
#endregion Bot Adjustment
}
