/*
 * Runs the round flow. Awake caches the GameMode on the same object and loads the gesture library.
 * Start clears the Messenger, subscribes the flow and death handlers, initialises the mode and the
 * HUD, and then broadcasts GameStart, which reaches StartGame. StartGame and RestartGame restart
 * the mode, copy its player, enable camera follow, update the HUD, report analytics and broadcast
 * GameReady so that ReadyGame binds the HUD. Game over, victory and local player death disable
 * follow, which also turns the grayscale effect on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameManager : MonoSingleton<GameManager>
{
	#region Properties
	public GameMode thisGMode{ get; protected set;}
	public AIPlayer thisPlayer{ get; protected set;}
	#endregion
	
	#region MonoBehaviour Methods
	private void Awake()
	{
		thisGMode = GetComponent<GameMode>();
		
		// Awake runs before any Start, so the gestures are loaded before the game is initialised
		// or started.
		Singleton<Gesture_Library>.Instance.LoadLibrary();	// 先加载手势
	}
	
	private void Start()
	{
		// The clear comes before the AddListener calls so that it cannot remove the handlers
		// registered below.
		Messenger.RemoveAllListener();
		Messenger.AddListener(MessageTypes.GameStart, StartGame);
		Messenger.AddListener(MessageTypes.GameRestart, RestartGame);
		Messenger.AddListener(MessageTypes.GameReady, ReadyGame);
		Messenger<int, int>.AddListener(MessageTypes.GameOver, OverGame);
		Messenger.AddListener(MessageTypes.GameVictory, VictoryGame);
		
		Messenger<AAgent, AAgent>.AddListener(MessageTypes.AgentDie, onAgentDie);
		Messenger<AIController, AIController>.AddListener(MessageTypes.PlayerDie, onPlayerDie);

		thisGMode.InitGame();
		MonoSingleton<GameHUD>.Instance.DoStart();
		// Broadcast last, after the listeners exist and the mode and HUD are initialised, so
		// StartGame receives it.
		Messenger.Broadcast(MessageTypes.GameStart);
	}
	#endregion
	
	#region Common Methods
	public void StartGame()
	{
		thisGMode.StartGame();
		// The player is copied only after the mode has started, because setCameraFollow(true)
		// reads thisPlayer.transform next.
		thisPlayer = thisGMode.thisPlayer;
		setCameraFollow(true);
		
		MonoSingleton<GameHUD>.Instance.DoStartGame();
		
		Singleton<GameAnalyticsReport>.Instance.doGameStart_Report(thisGMode.BegunPlayCount);
		// ReadyGame handles this message and binds the HUD to the player assigned just above.
		Messenger.Broadcast(MessageTypes.GameReady);
	}
	
	public void RestartGame()
	{
		thisGMode.RestartGame();
		thisPlayer = thisGMode.thisPlayer;
		setCameraFollow(true);
		
		MonoSingleton<GameHUD>.Instance.DoRestartGame();
		
		Singleton<GameAnalyticsReport>.Instance.doGameStart_Report(thisGMode.BegunPlayCount);
		Messenger.Broadcast(MessageTypes.GameReady);
	}
	
	public void ReadyGame()
	{
		MonoSingleton<GameHUD>.Instance.DoReadyGame();
	}
	
	public void OverGame(int PlayerLevel, int KilledCount)
	{
		setCameraFollow(false);
		
		thisGMode.OverGame();
		MonoSingleton<GameHUD>.Instance.DoGameOver(PlayerLevel, KilledCount);
		
		// Kill totals for analytics come from the mode's counters, not from the KilledCount
		// argument.
		Singleton<GameAnalyticsReport>.Instance.doGameOver_Report(thisGMode.BegunPlayCount, PlayerLevel, 
			thisGMode.KilledAgentCount, thisGMode.KilledAICount);
	}
	
	public void VictoryGame()
	{
		setCameraFollow(false);
		
		thisGMode.OverGame();
		
		MonoSingleton<GameHUD>.Instance.DoGameVictory();
	}
	
	// 角色死亡处理
	protected void onAgentDie(AAgent aAgent, AAgent aKiller)
	{
		if(null != aAgent){
			thisGMode.OnAgentDie(aAgent, aKiller);
		}
	}
	
	// 玩家死亡处理
	protected void onPlayerDie(AIController aiCtrl, AIController aiKiller)
	{
		if(null != aiCtrl){
			thisGMode.OnPlayerDie(aiCtrl, aiKiller);
			MonoSingleton<GameHUD>.Instance.DoPlayerDie(aiCtrl);
		}
		
		thisGMode.KickPlayer(aiCtrl);
		if(aiCtrl.IsLocalControll)
		{
			setCameraFollow(false);
			
			// Zooms out by 2 units over 0.5 seconds, so an orthographic size of 5 tweens to 7.
			float backSize = Camera.main.orthographicSize;
			TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, backSize+2);
		}
	}
	
	/// <summary>
	/// true targets the player and disables grayscale; false clears the target and enables
	/// grayscale, so the view turns gray whenever follow is off. Enabling requires thisPlayer to be
	/// set.
	/// </summary>
	protected void setCameraFollow(bool isEnable)
	{
		SmoothFollow2D follow = Camera.main.GetComponent<SmoothFollow2D>();
		if(null != follow){
			follow.enabled = isEnable;
			follow.target = isEnable ? thisPlayer.transform : null;
		}
		
		UnityStandardAssets.ImageEffects.Grayscale gs = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>();
		if(null != gs){
			gs.enabled = !isEnable;
		}
	}
	#endregion
	
	#region Tool Methods
	private IEnumerator doDelayAction(float dTime, Action callback)
	{
		yield return new WaitForSeconds(dTime);
		
		callback();
	}
	#endregion
}
