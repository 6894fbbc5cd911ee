/*
 * Bot controller that, on each FixedUpdate while not paused, runs its goal thinker, picks the
 * nearest live attacker as its enemy, and then lets the thinker re-evaluate on a timer. Damage
 * fills the attacker list, finding an enemy forces the arbitration timer ready, and barrack
 * notifications decide when the bot buys units through its upgrade component. The kind of unit
 * bought follows a school rolled whenever AiType is set. Respawn clears goals, timers, noticed
 * barracks and attackers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIRobot : AIPlayer 
{
	public enum EAI_TYPE
	{
		LOW = 0,			// 比較慢進行
		MIDDILE = 1,		// 普通進行
		VARY_HARD = 2, 		// 全速進行 = _Free
	};

	public enum EAI_SCHOOL
	{
		NONE = 0,			// 任意
		MARINE = 1,			// &偏向海派 (超重戰學派)
		FIREBAT = 2,		// &偏向火蝙蝠生化流 (重生化人生化流)
		MACHINES = 3,		// &偏向機動學派 (超機動車派)
	};

	[SerializeField]
	protected AIUpgradeComponent aiUpgradeComp;

	protected EAI_TYPE aiType = EAI_TYPE.LOW;
	public EAI_TYPE AiType { 
		get { return aiType; }
		// The int Random.Range(0, 3) gives 0 to 2, and VARY_HARD shifts this to 1 to 3. So
		// VARY_HARD never gets NONE, and the other types never get MACHINES.
		set { aiType = value;
			{
				int rnd = Random.Range(0, 3);
				if(aiType == EAI_TYPE.VARY_HARD)
					++rnd;
				aiSchool = (EAI_SCHOOL)(rnd); }}
	}

	protected EAI_SCHOOL aiSchool = EAI_SCHOOL.MARINE;	// 校派字號


	//對方營位地標位置
	protected List<Waypos_Barrack> allBarracks;
	protected Transform aiNoticed = null;
	protected Transform aiPrevNoticed = null;

	protected TimerRegulator rtTargeting;			// 定期回傳請求（間格不需要正確）
	protected TimerRegulator rtGoalTimer;			// 有限次數的記數器
	protected TimerElapsed rtArbitrationTimer;		// 減緩bot檢查的時間 * 評估人工智能的決定和前置目標清理
	
	//------------------------------------------------------------------------
	public AIGoal_Thinker ThinkerPtr { get { return goalThinker; } }
	protected AIGoal_Thinker goalThinker = null;

	// 敵方目標(雙方交戰)
	protected List<AIRobot> goalNoticedList = null;
	protected AIRobot currEnemy = null;
	public AIRobot TargetPtr { get { return currEnemy; } }
	public bool IsRecruitFinish	{ get; protected set; }
	public bool IsBarrackPresent {get; protected set; }
	public bool IsTargetPresent { get { return (null != currEnemy); } }
	//------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		aiUpgradeComp = GetComponent<AIUpgradeComponent>();

		goalThinker = new AIGoal_Thinker(this);
		goalNoticedList = new List<AIRobot>();

		rtGoalTimer = new TimerRegulator(1);
		// The timers are sized from aiType at Awake: LOW passes 1 and 4, MIDDILE 2 and 3,
		// VARY_HARD 3 and 2. Setting AiType later does not resize them.
		rtTargeting = new TimerRegulator((int)aiType + 1);
		rtArbitrationTimer = new TimerElapsed(4 - (int)aiType);
	}

	//------------------------------------------------------------------------
	public override void Respawn()
	{
		base.Respawn();

		if(null != aiUpgradeComp)
		{
			aiUpgradeComp.AttachTo(this);
			aiUpgradeComp.Respawn();
		}

		aiPrevNoticed = null;
		aiNoticed = null;
		
		goalThinker.RemoveAllSubgoals();
		rtGoalTimer.Reset();
		rtTargeting.Reset();
		rtArbitrationTimer.Reset(0);
		goalNoticedList.Clear();
		currEnemy = null;

		IsRecruitFinish = false;
		IsBarrackPresent = false;
	}

	//------------------------------------------------------------------------
	public override void Despawned()
	{
		if (!IsPauseAI)
		{
			if(null != aiUpgradeComp)
			{
				aiUpgradeComp.DeattachFrom();
			}
			base.Despawned();
		}
	}

	//------------------------------------------------------------------------
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if(!IsPauseAI)
		{
			goalThinker.Process();

			// The target scan runs before arbitration, so an enemy found in this step can make the
			// thinker re-evaluate in the same FixedUpdate.
			doBotAnalysis_CheckTarget();
			doBotAnalysis_CheckArbitration();
		}
	}

	//------------------------------------------------------------------------
	protected override void respawnTacticalFormation()
	{
		// Half the time the default formation is kept; otherwise TRIAL or COUPLE is picked evenly,
		// because the int Random.Range(0, 2) yields 0 or 1.
		if(0 < Random.Range(0, 2))
		{
			initializeFMT = (0 < Random.Range(0, 2))? EFORMATION.TRIAL : EFORMATION.COUPLE;
		}
		
		base.respawnTacticalFormation();
	}
	
    //------------------------------------------------------------------------
    protected override void doAgent_TakeDamage(AAgent aAgent, AAgent aDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum)
    {
		base.doAgent_TakeDamage(aAgent, aDamager, dmgAmount, hitLoc, hitMomentum);
		
		//已經加入敵對目標清單
		if(null != aDamager && aAgent.ValidTarget(aDamager))
		{
			AIRobot aiRobot = (aDamager.Controller as AIRobot);
			// Each attacker is listed once. The first entry into an empty list makes targeting
			// ready, so the next scan picks that attacker up at once.
			if(!goalNoticedList.Contains(aiRobot) )
			{
				goalNoticedList.Add(aiRobot);
				if(1 == goalNoticedList.Count)
				{
					rtTargeting.SetReady();	// TimeTargeting
				}
			}
		}
    }
	

	//------------------------------------------------------------------------
	public float BotRating_Population()
	{
		// The population ratio stays in 0 to 1 while the count is under TroopsUpperLimit.
		return (float)TeamPopulationCount/ReasearchComp.TroopsUpperLimit;
	}

	//------------------------------------------------------------------------
	public float BotRating_Health()
	{
		return (float)tacticalHero.Health/tacticalHero.MaxHealth;
	}
	
	//------------------------------------------------------------------------
	public float BotRating_Force()
	{
		// Compares own strength with the current enemy's, so TargetPtr must be set before calling.
		return (float)TeamStrength/TargetPtr.TeamStrength;
	}
	
	//------------------------------------------------------------------------
	public void BuildNoticeds(int method)
	{
		// Must run before FindClosestNoticed, since allBarracks is only created here.
		doBuildAINoticeds();
		doRearrangeAINoticed(method);
	}

	//------------------------------------------------------------------------
	// return Nearest barracks Trans
	public Transform FindClosestNoticed()
	{
		// Finds the nearest barrack other than aiPrevNoticed. On a hit, the current aiNoticed
		// becomes the previous one, so the bot does not go straight back to the barrack before the
		// current one.
		Transform CloseBarracks = findNearestWaypos(this.Location, aiPrevNoticed);
		if(null != CloseBarracks)
		{
			aiPrevNoticed = aiNoticed;
			aiNoticed = CloseBarracks;
		}
		return CloseBarracks;
	}
	
	//------------------------------------------------------------------------
	// 將所有兵營加入可探索清單
	//------------------------------------------------------------------------
	protected void doBuildAINoticeds()
	{
		allBarracks = new List<Waypos_Barrack>();

		Waypos_Barrack[] foundBarracks = GameObject.FindObjectsOfType<Waypos_Barrack>();
		foreach (Waypos_Barrack b in foundBarracks)
		{
			allBarracks.Add(b);
		}
	}

	//------------------------------------------------------------------------
	// rearrange to random index or...
	//------------------------------------------------------------------------
	protected void doRearrangeAINoticed(int method)
	{
		if(0 != method)
		{
			int length = allBarracks.Count;
			// Fisher-Yates shuffle: each slot from the end swaps with a random slot at or below
			// it. Method 0 keeps the scene order.
			for (int t = length - 1; t > 0; t--)
			{
				int r = Random.Range(0, t + 1);
				Waypos_Barrack swp = allBarracks[t];
				allBarracks[t] = allBarracks[r];
				allBarracks[r] = swp;
			}
		}
	}
	
	//------------------------------------------------------------------------
	protected Transform findNearestWaypos(Vector3 pos, Transform ignoreTrans)
	{
		Transform bestWaypoint = null;
		float minDistance = float.MaxValue;
		foreach(Waypos_Barrack barrack in allBarracks)
		{
			float dist = (barrack.transform.position - pos).Size2D();
			// A distance of exactly 0 is skipped, so a barrack at the same 2D spot as pos is never
			// chosen; on ties the first one found is kept.
			if (0 < dist && dist < minDistance && !barrack.transform.Equals(ignoreTrans))
			{
				// find the nearest waypoint
				minDistance = dist;
				bestWaypoint = barrack.transform;
			}
		}
		return bestWaypoint;
	}
	
	//------------------------------------------------------------------------
	protected void doBotAnalysis_CheckArbitration()
	{
		if (rtArbitrationTimer.IsReady())
		{
			goalThinker.Evaluator();
		}
	}

	//------------------------------------------------------------------------
	protected void doBotAnalysis_CheckGoal()
	{
	}

	protected void doBotAnalysis_CheckTarget()
	{
		if(!rtTargeting.IsReady())
			return;
		float minDistance = float.MaxValue;
		AIRobot tgt = null;

		// 先清除以陣亡目標
		goalNoticedList.RemoveAll(it => (null == it || it.IsPauseAI || null == it.TeamHero || !it.TeamHero.IsAlive));
		foreach (var it in goalNoticedList)
	    {
			if(null == it || it.IsPauseAI || null == it.TeamHero || !it.TeamHero.IsAlive)
				continue;
			if(!tacticalHero.ValidTarget(it.TeamHero))
				continue;

			float dist = (it.Location - this.Location).Size2D();
			if(dist < minDistance)
			{
				minDistance = dist;
				tgt = it;
			}
		}
		currEnemy = tgt;
		if(null != currEnemy)
		{
			rtArbitrationTimer.SetReady();
		}
	}
	//------------------------------------------------------------------------
	public override void NotifyBarrack_Enter(ABarrack thisTarget)
    {
		// Entering and leaving both reset IsRecruitFinish, so NotifyBarrack_Finished trades at
		// most once per visit.
		IsRecruitFinish = false;
		IsBarrackPresent = true;

		// Clears the current subgoals when a move-to-barracks goal is present.
		if(!goalThinker.IsNotPresent((int)E_GOALTYPE.MOVE_TO_BARRACK))
		{
			goalThinker.RemoveAllSubgoals();
		}
    }

    //------------------------------------------------------------------------
	public override void NotifyBarrack_Leave(ABarrack thisTarget)
    {
		IsRecruitFinish = false;
		IsBarrackPresent = false;
    }

	public void NotifyBarrack_Finished(ABarrack thisTarget)
	{
		if (!IsRecruitFinish)
		{
			doAITrade();
			IsRecruitFinish = true;
		}
	}

	protected void doAITrade()
	{
		int maxUnitCount = 0;
		// The returned ID and maxUnitCount steer each school branch below. The NONE school always
		// trades, so it never reaches the fallback.
		int unitID = GetMaxSoldierID(ref maxUnitCount);
		bool isTrade = false;
		switch(aiSchool)
		{
		case EAI_SCHOOL.NONE:
			isTrade = true;
			aiUpgradeComp.DoTrade(this);
			break;
		case EAI_SCHOOL.MARINE:
			// Because the first branch wins, the tank trade is reached only when maxUnitCount is
			// above 8 and the team already has 4 or more agents of ID 4.
			if(0 == unitID && 3 <= CurrentLevel)	// 無機械類
			{
				if(5 < maxUnitCount && 4 > tacticalTeam.GetAgentCount(4))
				{
					// --補滿神兵8(成單位)
					isTrade = true;
					aiUpgradeComp.DoTrade(this, EREASEARCH_UPGRADE.TRADE_GOD);
				}
				else if(8 < maxUnitCount && CurrentLevel >= 7 
				        && 2 > tacticalTeam.GetAgentCount(7))
				{
					// 當擁有兵力總和大於8時，
					// --補滿機動戰車2(成單位)
					isTrade = true;
					aiUpgradeComp.DoTrade(this, EREASEARCH_UPGRADE.TRADE_TANK_8x2);
				}
			}
			break;

		case EAI_SCHOOL.FIREBAT:
			// Any ID other than 1 gets a cheat trade, and the larger one when the count is above
			// 5: a count of 6 picks the 5x5 trade.
			if(1 != unitID)
			{
				EREASEARCH_UPGRADE cheatTrade = EREASEARCH_UPGRADE.TRADE_FIREBAT_3x3;
				if(maxUnitCount > 5)
					cheatTrade = EREASEARCH_UPGRADE.TRADE_FIREBAT_5x5;

				isTrade = true;
				aiUpgradeComp.DoTradeCheat(this, cheatTrade);
			}
			else if(CurrentLevel >= 3 
			        && 4 > tacticalTeam.GetAgentCount(3))
			{
				// --補滿醫護員5(成小隊)
				isTrade = true;
				aiUpgradeComp.DoTrade(this, EREASEARCH_UPGRADE.TRADE_MEDIC_5x2);
			}
			break;
			
		case EAI_SCHOOL.MACHINES:
			if(2 != unitID)
			{
				EREASEARCH_UPGRADE cheatTrade = EREASEARCH_UPGRADE.TRADE_MACHINE_6x3;
				if(maxUnitCount > 8)
					cheatTrade = EREASEARCH_UPGRADE.TRADE_MACHINE_9x5;
						
				isTrade = true;
				aiUpgradeComp.DoTradeCheat(this, cheatTrade);
			}
			else if(3 <= CurrentLevel)
			{
				if(4 > tacticalTeam.GetAgentCount(5))
				{
					// --補滿薩滿5(成小隊)
					isTrade = true;
					aiUpgradeComp.DoTrade(this, EREASEARCH_UPGRADE.TRADE_SHAMAN);
				}
				else if(7 <= CurrentLevel && 2 > tacticalTeam.GetAgentCount(8))
				{
					// --補滿機械戰車2(成單位)
					isTrade = true;
					aiUpgradeComp.DoTrade(this, EREASEARCH_UPGRADE.TRADE_TANK_3x1);
				}
			}
			break;
		}

		if(!isTrade)
		{
			int rnd = Random.Range(0, 100);
			// The fallback runs when no branch traded. rnd <= 20 accepts the 21 values 0 to 20 out
			// of 0 to 99. The rocket trade also needs at least MIDDILE, level 9 and no agents of
			// ID 6; otherwise the default trade runs.
			if(rnd <= 20				// 20/100 機率觸發
			   && EAI_TYPE.MIDDILE <= AiType
			   && 9 <= CurrentLevel 				// 需已升到鍛造9等以上
			   && 0 >= tacticalTeam.GetAgentCount(6))	// 防止拿太多大砲
			{
				aiUpgradeComp.DoTrade(this, EREASEARCH_UPGRADE.TRADE_TANK_ROCKET_10x1);
			}
			else
			{
				aiUpgradeComp.DoTrade(this);
			}
		}
	}

	//------------------------------------------------------------------------
	public void OnDrawGizmosSelected()
	{
		if(null != aiNoticed)
		{
			Gizmos.color = this.TeamColor;
			// Both ends are raised 2 units so the line shows above the ground.
			Gizmos.DrawLine(this.Location + Vector3.up * 2.0f, aiNoticed.position + Vector3.up * 2.0f);
		}
	}
}
