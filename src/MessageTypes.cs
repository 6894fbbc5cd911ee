/*
 * Names the messages sent for game flow, for objects appearing and disappearing, and for agent and
 * player events. Each value is its name in upper case with underscores. Because they are static
 * readonly fields and not constants, other code reads the values when it runs instead of copying
 * them in when it is built.
 */
using System;
public static class MessageTypes
{
    public static readonly String GameStart=		"GAME_START";
	public static readonly String GameReady=		"GAME_READY";
	public static readonly String GameOver=			"GAME_OVER";
	public static readonly String GameVictory=		"GAME_VICTORY";
	public static readonly String GamePause=		"GAME_PAUSE";
	public static readonly String GameResume=		"GAME_RESUME";
	public static readonly String GameRestart=		"GAME_RESTART";
	public static readonly String GameMatch=		"GAME_MATCH";

	public static readonly String ObjAppear=        "OBJ_APPEAR";
	public static readonly String ObjDisappear=     "OBJ_DISAPPEAR";

    public static readonly String AgentDie =        "AGENT_DIE";
    public static readonly String PlayerDie=        "PLAYER_DIE";
    public static readonly String PlayerLowBlood =  "PLAYER_LOWBLOOD";
    public static readonly String PlayerKick =      "PLAYER_KICK";
    public static readonly String PlayerRestart =   "PLAYER_RESTART";
    public static readonly String PlayerUpgradeLevel =  "PLAYER_UPGRADE_LEVEL";
    public static readonly String PlayerUpdateScore = "PLAYER_UPDATE_SCORE";
    public static readonly String PlayerUpdateMoney = "PLAYER_UPDATE_MONEY";
    public static readonly String PlayerTradeEnter = "PLAYER_TRADE_ENTER";
    public static readonly String PlayerTradeLeave = "PLAYER_TRADE_LEAVE";
	public static readonly String PlayerWaveStart = "PLAYER_WAVE_START";
    public static readonly String PlayerWaveComplete = "PLAYER_WAVE_COMPLETE";
}
