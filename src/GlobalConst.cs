/*
 * Holds the shared tuning constants: physics and colour timings, level and formation counts, team
 * IDs, and the health ratios that HUDHealthBar uses to colour and pin its bar.
 */
using UnityEngine;
using System.Collections.Generic;					// HashSet!
using PathFinder2D;

/*
GlobalConst
Define every global variables
*/
public static class GlobalConst
{
	public const  float 		GRAVITY 		= 98.1f;
	public const  float 		FRICTION 		= 0.15f;        // Air friction!
    public const  float 		GROUND_FRICTION = 0.9f;         // Ground friction
	/// <summary>
	/// This is static readonly rather than const, so it is read at run time and cannot appear in
	/// constant expressions such as switch cases.
	/// </summary>
	public static readonly float REQ_SPEED 		= 1.3f;         // Requirement speed, increase a little bit, the enemies can smell you!
	public const  float 		CAMERA_MIN_SIZE = 5.0f;
	public const  float 		CAMERA_INCREASE_SIZE = 0.5f;

	public const  float 		TRAIL_START_WIDTH = 0.5f;
	public const  float 		BASE_EXPLOSIVE_MOMENTUM = 2000;
    public const  float 		LERP_COLOR_TIME = 0.05f;
    public const  float 		CROSS_COLOR_TIME = 0.08f;
	public const  float 		HBLINK_COLOR_TIME = 1.5f;
    public const  float 		CROSSFADE_COLOR_TIME = 0.2f;
    public const  float 		CROSSFADE_HELATH_TIME = 0.2f;

	// About Level
	public const  int			MAX_LEVELS		= 25;
	/// <summary>
	/// Sizes HUDFormationRegions.hudList and bounds its loops, so that list needs this many
	/// entries.
	/// </summary>
	public const  int			MAX_FORMATIONS 	= 4;
	public const  int			MAX_TRADE 		= 3;
	public const  int			MAX_REASEARCH 	= 3;
    public const  int    		MONEY_CONSTRAINT= 300;
    public const  int    		MONEY_INIT      = 0;
	// Item name property
	public const  string		AMMO_UNLIMIT 	= "ammo unlimit";
	// 陣營定義
	public const int			TEAM_FREE2ALL	= -1;
	public const int			TEAM_NEUTRAL	= 0;
	/// <summary>
	/// Both game modes pass this team when spawning the local player.
	/// </summary>
	public const int			TEAM_PLAYER		= 1;
	/// <summary>
	/// Below 0.4 of the maximum the health bar turns red and blinks, and at or below 0.4 it stays
	/// shown. Below 0.6 it is yellow, otherwise green.
	/// </summary>
	public static readonly float 		HEALTH_LOW_RATE = 0.4f;
	public static readonly float 		HEALTH_MIDDLE_RATE = 0.6f;
}
