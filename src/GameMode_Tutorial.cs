/*
 * Runs the tutorial round. RestartGame replaces the local player, respawns every AINeutral in the
 * scene and activates Tuto_00 2.8 seconds later. DoTutorial_Step reports each step to analytics,
 * and at step 4 it broadcasts victory after five seconds.
 */
using UnityEngine;
using System.Collections.Generic;					// HashSet!
using PathFinder2D;

/*
GameMode
Game mode framework
*/
public class GameMode_Tutorial : GameMode
{
    [SerializeField]
    protected GameObject    Tuto_00;
	//
	// Restart Game
	//
	public override void RestartGame()
	{
		base.RestartGame();
		
		if (null != thisPlayer)
		{
			AllControllers.Remove(thisPlayer);
			Destroy(thisPlayer.gameObject);
		}

		AIController aiPlayer 		= doBotSpawn(GlobalConst.TEAM_PLAYER, true);
		if (null != aiPlayer)
		{
			thisPlayer 				= aiPlayer as AIPlayer;
			AllControllers.Add(thisPlayer);
			RestartPlayer(thisPlayer);
		}
		InitBots();

        // Deactivating first makes the delayed SetActive(true) a real activation, even after a
        // restart.
        Tuto_00.SetActive(false);
        StartCoroutine(doDelayAction(2.8f, () => {
            Tuto_00.SetActive(true);
        }));
	}
	//
	//
	//
	public override void InitBots()
	{
		AINeutral[] allNeutrals 	= UnityEngine.Object.FindObjectsOfType<AINeutral>();
		foreach (AINeutral neutral in allNeutrals)
		{
            neutral.Respawn();
		}
	}
	//
	//
	//
	protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
	{
		// Every controller, on any team, spawns at the first point, so the list needs at least one
		// entry.
		return AllSpawnPoss[0];
	}
	
	public override void OnAgentDie(AAgent aAgent, AAgent aKiller)
	{
	}
	
	public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
	{
	}
	
	protected override void doKickPlayer(AIController aiCtrl)
	{
		aiCtrl.Despawned();
		// The kicked controller's object is destroyed at once and no game-over message is sent.
		Destroy(aiCtrl.gameObject);
	}

    public void DoTutorial_Step(int Step)
    {
        // Steps are reported one-based, so step 0 is reported as 1.
        Singleton<GameAnalyticsReport>.Instance.doReport_Tutorial(Step + 1);
        if (Step == 4)
        {
            StartCoroutine(doDelayAction(5.0f, () => {
                Messenger.Broadcast(MessageTypes.GameVictory);
            }));
        }
    }
}
