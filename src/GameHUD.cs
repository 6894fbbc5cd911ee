/*
 * Drives the battle HUD through each phase of a round, with GameManager calling its Do* methods as
 * game messages arrive. DoStart hides the battle regions and initialises the score board.
 * DoReadyGame binds every region to GameManager's current player, and DoPlayerDie unbinds them
 * when the local player dies. DoStartGame and DoRestartGame show the regions, close the trade,
 * research and end panels, and record the round start time. DoGameOver later subtracts that time
 * to get the round duration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameHUD : MonoSingleton<GameHUD>
{
	public GameObject UILayer;
    public HUDScoreBoard hudScoreBoard;
    public HUDScoreRegion hudScoreRegion;
    public HUDLevelRegions hudLevelRegion;
	public HUDTradeRegions hudTradeRegions;
	public HUDResearchRegions hudResearchRegions;
	public HUDFormationRegions hudFormationRegion;
	public HUDSoldierMadeRegions hudSoldierMadeRegion;
	public HUDPanel_OverGame hudPanelOverGame;
	public HUDPanel_VictoryGame hudPanelVictoryGame;
	/// <summary>
	/// Set by DoStartGame and DoRestartGame. DoGameOver passes DateTime.Now minus this value, so a
	/// round that began 210 seconds earlier reports a TimeSpan of 3:30.
	/// </summary>
	private DateTime roundStartTime;

	#region Button Events
	public void DoStart()
	{
		doShowHUD(false);
		
		if(null != hudScoreBoard){
			hudScoreBoard.InitBoards();
		}
	}
	/// <summary>
	/// Score region, score board and formation region are optional, but the level, trade and
	/// research regions are dereferenced without a null check, so they must be assigned. The
	/// soldier-made region is only bound and unbound and is never toggled here.
	/// </summary>
	protected void doShowHUD(bool isShow)
	{
		if(null != hudScoreRegion){
			hudScoreRegion.gameObject.SetActive(isShow);
		}
		if(null != hudScoreBoard){
			hudScoreBoard.gameObject.SetActive(isShow);
		}
		hudLevelRegion.gameObject.SetActive(isShow);
		hudTradeRegions.gameObject.SetActive(isShow);
		hudResearchRegions.gameObject.SetActive(isShow);
		if(null != hudFormationRegion){
			hudFormationRegion.gameObject.SetActive(isShow);
		}
	}
	
	public void DoStartGame()
	{
		doShowHUD(true);
		
		// 打开时关闭交易/研究面板
		hudTradeRegions.setShowOrNO(false);
		hudResearchRegions.setShowOrNO(false);
		
		// 关闭其他无关面板
		if(null != hudPanelOverGame){
			hudPanelOverGame.gameObject.SetActive(false);
		}
		if(null != hudPanelVictoryGame){
			hudPanelVictoryGame.gameObject.SetActive(false);
		}
		
		roundStartTime = DateTime.Now;
	}
	
	public void DoReadyGame()
	{
		// GameManager assigns thisPlayer in StartGame or RestartGame before it broadcasts
		// GameReady, so this binds to the new round's player.
		AIPlayer aiCtrl = GameManager.Instance.thisPlayer;
		
		if(null != hudScoreRegion){
			hudScoreRegion.BindPlayer(aiCtrl);
		}
		
		hudLevelRegion.BindPlayer(aiCtrl);
		hudTradeRegions.BindPlayer(aiCtrl);
		hudResearchRegions.BindPlayer(aiCtrl);
		
		if(null != hudFormationRegion){
			hudFormationRegion.BindPlayer(aiCtrl);
		}
		if(null != hudSoldierMadeRegion){
			hudSoldierMadeRegion.BindPlayer(aiCtrl);
		}
	}
	
	public void DoRestartGame()
	{
		doShowHUD(true);
		
		// 打开时关闭交易/研究面板
		hudTradeRegions.setShowOrNO(false);
		hudResearchRegions.setShowOrNO(false);
		
		// 关闭其他无关面板
		if(null != hudPanelOverGame){
			hudPanelOverGame.gameObject.SetActive(false);
		}
		if(null != hudPanelVictoryGame){
			hudPanelVictoryGame.gameObject.SetActive(false);
		}
		
		roundStartTime = DateTime.Now;
	}
	
	public void DoGameVictory()
	{
		// 关闭战场HUD
		doShowHUD(false);
		
		// 打开胜利面板
		if(null != hudPanelVictoryGame){
			hudPanelVictoryGame.StartPanel();
		}
	}
	
	public void DoGameOver(int PlayerLevel, int KilledCount)
	{
		AIPlayer aiCtrl = GameManager.Instance.thisPlayer;
		ScoreComponent scoreComp = aiCtrl.ScoreComp;
		// Read before the HUD is hidden and passed to the over panel as needWaitResult.
		bool needWaitResult = scoreComp.IsNewRecord;
		
		// 关闭战场HUD
		doShowHUD(false);
		
		// 打开结算面板
		if(null != hudPanelOverGame){
			hudPanelOverGame.StartPanel(needWaitResult, scoreComp.CurrentScore, KilledCount, DateTime.Now-roundStartTime);
		}
	}
	
	public void DoPlayerDie(AIController aiCtrl)
	{
		// Only the locally controlled player's death unbinds and hides the HUD. Other controllers'
		// deaths leave it untouched.
		if(null != aiCtrl && aiCtrl.IsLocalControll)
		{
			doUnbindPlayer();
			
			// 关闭战场HUD
			doShowHUD(false);
		}
	}
	#endregion
	
	#region Tool Methods
	protected void doUnbindPlayer()
	{
		if(null != hudScoreRegion){
			hudScoreRegion.UnbindPlayer();
		}
		
		hudLevelRegion.UnbindPlayer();
		hudTradeRegions.UnbindPlayer();
		hudResearchRegions.UnbindPlayer();
		
		if(null != hudFormationRegion){
			hudFormationRegion.UnbindPlayer();
		}
		if(null != hudSoldierMadeRegion){
			hudSoldierMadeRegion.UnbindPlayer();
		}
	}
	#endregion

	private void onLowBloodWarning(bool show){
	}
	
	/// <summary>
	/// Must be run through StartCoroutine. It waits dTime seconds of scaled game time and then
	/// invokes callback.
	/// </summary>
	private IEnumerator doDelayAction(float dTime, Action callback)
	{
		yield return new WaitForSeconds(dTime);
		
		callback();
	}
}
