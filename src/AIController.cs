/*
 * Runs one team of agents for a player or a neutral side. Awake caches the components, and Respawn
 * attaches them, builds a TacticalGroup, spawns the hero and starting units, and sets the opening
 * formation. Each FixedUpdate, on a timer, every living agent checks its target and goal, and the
 * controller's Location follows the hero or the group centre. Group callbacks keep
 * TeamPopulationCount and TeamStrength as running totals. A death comes in through
 * NotifyAgentDied: it removes the agent, credits the killer's controller with experience, lets
 * that controller drop a bubble or tombstones, despawns the agent and broadcasts PlayerDie when
 * the team is lost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// AIController class.
/// </summary>
public class AIController : AController {

	#region Properties / Member Fields
	/// <summary>
	/// When true, this controller never recruits or revives, and it loses when its last agent dies
	/// rather than when its hero dies.
	/// </summary>
	[SerializeField]
	protected bool isAINeutral = false;
    /// <summary>
    /// When false, Kill2Bubble never drops a bubble, so every kill by this controller falls through
    /// to the tombstone roll.
    /// </summary>
    [SerializeField]
    protected bool bShouldCapture = false;
    /// <summary>
    /// Attack-move flag handed to every agent's CheckTargetAndGoal. MoveToDestination clears it,
    /// while AttackToDestination and GestureToDestination set it.
    /// </summary>
    protected bool bCtrlAMode;

    protected TacticalGroup tacticalTeam;
    protected AAgent tacticalHero;
    /// <summary>
    /// Tombstone queues consumed front first by ReviveSoldier. The isSelf argument picks which one
    /// is used, and both are replaced with empty lists on Awake and Respawn.
    /// </summary>
    public List<DroppedPickup_TombStone> AllTS_Self;
    public List<DroppedPickup_TombStone> AllTS_Other;
    /// <summary>
    /// Built once in Awake from Time_CheckGoal, so changing that field afterwards does not change
    /// the interval.
    /// </summary>
    protected TimerRegulator rtGoal;

    [SerializeField]
    protected int Time_CheckGoal = 1;
    [SerializeField]
    protected int initializeHeroID = -1;
    [SerializeField]
    protected int[] initializeUnits;
    [SerializeField]
    protected EFORMATION initializeFMT;
    #endregion
    #region Unity Methods
    /// <summary>
    /// Awake this instance.
    /// </summary>
	public override void Awake() {
        base.Awake();

        ScoreComp = GetComponent< ScoreComponent >();
        UpgradeComp = GetComponent<UpgradeComponent>();
        FormationComp = GetComponent<FormationComponent>();
        ReasearchComp = GetComponent<ReasearchComponent>();

        // Default team values until something else assigns a team.
        TeamID = -1;
        TeamColor = Color.black;

        rtGoal = new TimerRegulator(Time_CheckGoal);

        AllTS_Self = new List<DroppedPickup_TombStone>();
        AllTS_Other = new List<DroppedPickup_TombStone>();
	}

    public virtual void FixedUpdate() {

        if (IsPauseAI) return;
        // Agents re-evaluate their goals before Location is moved onto the leader.
        doCheckTeamGoal();
        doCheckTeamLeader();
    }
	#endregion
    #region Virtual AController Methods
    public override void Respawn() {
		
        if (!IsPauseAI)	return;

        base.Respawn();

        // Fresh lists drop any tombstones still queued from the previous life.
        AllTS_Self = new List<DroppedPickup_TombStone>();
        AllTS_Other = new List<DroppedPickup_TombStone>();

        // Score
        if (null != ScoreComp)
        {
            // ScoreComp is optional and is null-checked everywhere, while the other components are
            // used without checks.
            ScoreComp.AttachTo(this);
            ScoreComp.Respawn();
            if (IsLocalControll) ScoreComp.ReadBestScore();
        }

        UpgradeComp.AttachTo(this);
        UpgradeComp.Respawn();
        // Assigned after the component's own Respawn call.
        UpgradeComp.MaxLevel = GlobalConst.MAX_LEVELS;

        FormationComp.AttachTo(this);
        FormationComp.Respawn();

        ReasearchComp.AttachTo(this);
        ReasearchComp.Respawn();

        // Paired with the unsubscribe in Despawned. A second Respawn without a Despawned in
        // between would subscribe twice, and NotifyUpgradeLevel would then run twice per level
        // change.
        UpgradeComp.OnNotify_UpgradeLevel += NotifyUpgradeLevel;

		// Timer Goal
		rtGoal.Reset();

        /* Game Start */

        respawnTacticalGroup();
        // Must come after respawnTacticalGroup, because it hands tacticalTeam to FormationComp.
        respawnTacticalFormation();
    }

    public override void Despawned() {

        if (IsPauseAI) return;

        base.Despawned();

        ReasearchComp.DeattachFrom();

        FormationComp.DeattachFrom();

        // Unsubscribed before the component is detached, so no level notification reaches this
        // controller afterwards.
        UpgradeComp.OnNotify_UpgradeLevel -= NotifyUpgradeLevel;
        UpgradeComp.DeattachFrom();

        if (null != ScoreComp)
        {
            ScoreComp.DeattachFrom();
        }
    }
    #endregion

    #region Properties Methods
    public bool IsNeutralControll    { get { return isAINeutral;} }
    #endregion

    #region Score Methods
    public ScoreComponent ScoreComp {get; protected set;}
    #endregion

    #region Experience and Level Methods
    public UpgradeComponent UpgradeComp { get; protected set; }
    /// <summary>
    /// Other controllers read this in NotifyKilledAgent to size the experience for killing this
    /// controller's hero.
    /// </summary>
    public int CurrentLevel { get { return UpgradeComp.CurrentLevel; } }
    #endregion

    #region Research and Formation Methods
    public ReasearchComponent ReasearchComp { get; protected set; }
    public FormationComponent FormationComp { get; protected set; }
    #endregion

    #region Team Methods
    public int TeamID { get; set; }
    public Color TeamColor  {get; set;}
    public AAgent TeamHero  {get {return tacticalHero;}}
    public TacticalGroup TeamGroup {get { return tacticalTeam;}}
    /// <summary>
    /// Running total kept by OnNotify_AddAgent and OnNotify_RemoveAgent, and reset to 0 in
    /// respawnTacticalGroup.
    /// </summary>
    public int TeamPopulationCount {get; protected set;}
    public int TeamAgentCount {
        get {
            // Reads 0 before the first Respawn, when no group exists yet.
            return null != tacticalTeam ? tacticalTeam.AgentCount : 0;
        }
    }
    public int TeamStrength {get; protected set;}

    public bool IsUpperLimit_Level {
        get {
            return UpgradeComp.IsUpperLimit;                 
        }
    }
    public bool IsUpperLimit_Troops {
        get {
            // With a limit of 20, a population of 20 counts as full, which blocks RecruitSoldier
            // and ReviveSoldier.
            return TeamPopulationCount >= ReasearchComp.TroopsUpperLimit;
        }
    }

    protected void doCheckTeamGoal() {

        if (!rtGoal.IsReady())	return;

        if (null != tacticalTeam) {

            // The index i is passed along so that each agent knows its slot in the group.
            for (int n = tacticalTeam.TeamAgents.Count, i = 0; i < n; i++) {
                TacticalAgent tAgent = tacticalTeam.TeamAgents[i];
                AAgent aAgent = tAgent.Instigator as AAgent;
                // Dead entries and entries that are not AAgents are skipped.
                if (null != aAgent && aAgent.IsAlive)	aAgent.CheckTargetAndGoal(i, bCtrlAMode);
            }
        }
    }

    protected virtual void doCheckTeamLeader() {

        // When the group is empty, Location keeps its last value.
        if (null != tacticalTeam && 0 < TeamAgentCount) {

            Location = (null == tacticalHero)? tacticalTeam.CenterPosition() : tacticalHero.Location;
        }
    }

    /// <summary>
    /// Group callback: adds the unit's Population and MaxDPS to the team totals. The totals count
    /// only agents whose Instigator is an AAgent.
    /// </summary>
    protected void OnNotify_AddAgent(TacticalAgent aAgent, int index) {

        if (null == aAgent) return;

        AAgent unitAgent = aAgent.Instigator as AAgent;
        if (null != unitAgent) {
            TeamPopulationCount += unitAgent.Population;
            TeamStrength += unitAgent.MaxDPS;
        }
    }

    protected void OnNotify_RemoveAgent(TacticalAgent aAgent, int index) {

        if (null == aAgent) return;

        AAgent unitAgent = aAgent.Instigator as AAgent;
        if (null != unitAgent) {
            TeamPopulationCount -= unitAgent.Population;
            TeamStrength -= unitAgent.MaxDPS;
        }
    }

    /// <summary>
    /// Only ASoldier instigators get the leader flag, and handing the role to the same agent again
    /// does nothing.
    /// </summary>
    protected void OnNotify_ChangedLeader(TacticalAgent oldAgent, TacticalAgent newAgent) {
        
        if (oldAgent == newAgent) return;

        if (null != oldAgent) {
            ASoldier aSoldier = oldAgent.Instigator as ASoldier;
            if (null != aSoldier) aSoldier.SetLeader(false);
        }
        if (null != newAgent) {
            ASoldier aSoldier = newAgent.Instigator as ASoldier;
            if (null != aSoldier) aSoldier.SetLeader(true);
        }
    }
    #endregion
    #region Command Methods
    public void SetCtrlAMode(bool isEnable) {
        bCtrlAMode = isEnable;
    }

	public void SetFormation(EFORMATION eFMT, bool needMove = true) {

        FormationComp.SetFormation(eFMT);
        
        // Re-issues a move to the current Location so the units regroup into the new shape. This
        // also clears bCtrlAMode through MoveToDestination.
        if (needMove) {
			MoveToDestination(Location);
        }
    }

    public void ForceToPosition(Vector3 destination) {

        if (null != FormationComp) {
            FormationComp.ForceToPosition(destination);
        }
    }

    public void MoveToDestination(Vector3 destination) {

        if (null != FormationComp) {
            bCtrlAMode = false;
            FormationComp.MoveToDestination( destination );
        }
    }

    public void AttackToDestination(Vector3 destination)
    {
        MoveToDestination(destination);
        // Order matters: MoveToDestination clears the flag, so setting it first would leave attack
        // mode off.
        bCtrlAMode = true;
    }

    public void GestureToDestination(List<Vector3> points, Vector3 destination) {
        
        if (null != FormationComp) {
            bCtrlAMode = true;
            FormationComp.GestureToDestination(points, destination);
        }
    }
    #endregion
    #region FormationComponent Query
    /// <summary>
    /// Counts agents per AvatarID and returns the most common ID, writing its count to maxNums. For
    /// example, IDs 2, 2 and 5 return 2 with maxNums set to 2. If the group is null or has no
    /// agents, it returns 0 and maxNums is left unchanged.
    /// </summary>
    public int GetMaxSoldierID (ref int maxNums) {

        if (null == tacticalTeam) return 0;

        Dictionary<int, int> cntPerID = new Dictionary<int, int>();
        for (int n = tacticalTeam.TeamAgents.Count, i=0; i<n; i++) {

            TacticalAgent tAgent = tacticalTeam.TeamAgents[i];
            int agentID = tAgent.Instigator.AvatarID;

            int outCnt;
            // A missing key is added with 0, so the increment below always has an entry to work
            // on.
            if (!cntPerID.TryGetValue(agentID, out outCnt)) {
                outCnt = 0;
                cntPerID.Add(agentID, outCnt);
            }
            cntPerID[agentID] ++;
        }

        int outMaxID = int.MinValue;
        int outMaxCnt = int.MinValue;
        foreach (KeyValuePair<int, int> kvp in cntPerID) {

            // The strict comparison keeps the first key met in dictionary enumeration order when
            // two counts tie.
            if (outMaxCnt < kvp.Value) {
                outMaxCnt = kvp.Value;
                outMaxID = kvp.Key;
            }
        }

        if (outMaxCnt != int.MinValue) {
            maxNums = outMaxCnt;
            return outMaxID;
        }
        return 0;
    }

    /// <summary>
    /// Same tally as GetMaxSoldierID, but grouped by TeamRating. Its return of 0 for an empty or
    /// null group cannot be told apart from a real rating of 0.
    /// </summary>
    public int GetMaxSoldierRating () {

        if (null == tacticalTeam) return 0;

        Dictionary<int, int> cntPerRating = new Dictionary<int, int>();
        for (int n = tacticalTeam.TeamAgents.Count, i=0; i<n; i++) {

            TacticalAgent tAgent = tacticalTeam.TeamAgents[i];
            int agentRating = tAgent.TeamRating;

            int outCnt;
            if (!cntPerRating.TryGetValue(agentRating, out outCnt)) {
                outCnt = 0;
                cntPerRating.Add(agentRating, outCnt);
            }
            cntPerRating[agentRating] ++;
        }

        int outMaxRating = int.MinValue;
        int outMaxCnt = int.MinValue;
        foreach (KeyValuePair<int, int> kvp in cntPerRating) {

            if (outMaxCnt < kvp.Value) {
                outMaxCnt = kvp.Value;
                outMaxRating = kvp.Key;
            }
        }

        if (outMaxCnt != int.MinValue) {
            return outMaxRating;
        }
        return 0;
    }
    #endregion
    #region TacticalTeam / TacticalFormation Methods
    /// <summary>
    /// Builds a fresh group. The callbacks are subscribed before anything spawns, so the hero and
    /// every starting unit count towards population and strength.
    /// </summary>
    protected virtual void respawnTacticalGroup() {

        Vector3 teamPos = Location;

        // New object for TeamPopulation / TeamStrength
        TeamPopulationCount = TeamStrength = 0;

        // New object for TeamLeader is first spawn
        tacticalHero = null;

        // New object
        tacticalTeam = new TacticalGroup(TeamID);

        // AI<-TacticalGroup : Notify-Callback
        tacticalTeam.OnNotify_AddAgent          += OnNotify_AddAgent;
        tacticalTeam.OnNotify_RemoveAgent       += OnNotify_RemoveAgent;
        tacticalTeam.OnNotify_ChangedLeader     += OnNotify_ChangedLeader;


        // The hero spawns at the unshifted team position, before the row of units.
        if (0 <= initializeHeroID) tacticalHero = spawnHero(initializeHeroID, teamPos);

        int n = initializeUnits.Length;
        if ( 0 < n) {
            // Vector3.left is -x, so this shifts the start toward +x by (n/2)*0.6, and each unit
            // then steps i*0.6 toward -x. For n=5 the x offsets are 1.2, 0.6, 0, -0.6 and -1.2.
            // For n=4, integer division gives 1.2, 0.6, 0 and -0.6.
            teamPos -= Vector3.left*(n/2)*0.6f;

            for ( int i=0; i<n; i++ ) {
                
                Vector3 offset = Vector3.left*i*0.6f;
                int unitID = initializeUnits[i];
                spawnAgent(unitID, teamPos + offset);
            }
        }

        // TacticalGroup added Team
        if (null == tacticalHero) tacticalTeam.CalcTeamLeader(); else tacticalTeam.SetLeaderAgent(tacticalHero.transform);
    }

    protected virtual void respawnTacticalFormation() {
        
        bCtrlAMode = false;
        FormationComp.LearnAllFormation();
        FormationComp.SetGroup(tacticalTeam);
        // SetFormation sends a move to Location, and ForceToPosition then places the formation
        // there.
        SetFormation( initializeFMT, true);
        ForceToPosition(Location);
    }
	#endregion

	#region Spawn Methods
	protected AAgent spawnHero(int unitID, Vector3 uPos) {
        
        // A null result from the factory adds nothing to the group. Otherwise the agent is added,
        // which fires OnNotify_AddAgent, then possessed and respawned, and only then flagged as
        // the hero.
        AAgent spawnedObj = MonoSingleton<FactoryPawns>.Instance.CreateHerosByID(unitID, uPos, Rotation) as AAgent;
        if (null != spawnedObj) {

            // Update TacticalGroup
            TacticalAgent tAgent = tacticalTeam.AddAgent(spawnedObj.transform);
            spawnedObj.PossessedBy(this, tAgent);
            spawnedObj.Respawn();
            spawnedObj.IsHero = true;
        }
        return spawnedObj;
    }

    protected AAgent spawnAgent(int unitID, Vector3 uPos) {

        AAgent spawnedObj = MonoSingleton<FactoryPawns>.Instance.CreatePawnByID(unitID, uPos, Rotation) as AAgent;
        if (null != spawnedObj) {

            // Update TacticalGroup
            TacticalAgent tAgent = tacticalTeam.AddAgent(spawnedObj.transform);
            spawnedObj.PossessedBy(this, tAgent);
            spawnedObj.Respawn();
        }
        return spawnedObj;
    }

    public void AddSoldier(int RecruitID) {
        
        if (null != FormationComp) {
            // Spawns at the formation's spawn point at the controller's height. Unlike
            // RecruitSoldier, it checks no troop limit and adds no score.
            Vector3 spawnPos = FormationComp.tacticalFormation.SpawnPosition();
            spawnPos.y = Location.y;

            spawnAgent(RecruitID, spawnPos);
        }
    }

    public void RecruitSoldier(Vector3 RecruitPos, int RecruitID) {

        if(!IsNeutralControll) {
            if (IsUpperLimit_Troops) return;
        }
        else return;

        // ID 0 is upgraded to 1 once the research allows it.
        if (0 == RecruitID) RecruitID = ReasearchComp.CanBecomeFirebat ? 1 : 0;
        
        AAgent spawnActor = spawnAgent(RecruitID, RecruitPos);
        if (null != spawnActor && null != ScoreComp) {

            // Recruiting scores three points per population, so a population-2 unit adds 6.
            int addScore = spawnActor.Population * 3;
            ScoreComp.AddScore(addScore);
        }
    }
    #endregion

    #region KillPawns/Buuble/TombStone
    public void Kill2All() {
        doAgent_KillAll(null);
    }

    /// <summary>
    /// Runs on the killer's controller. It returns true only when the capture roll succeeds, and
    /// false sends doAgent_Died on to the tombstone roll. With int arguments, Random.Range(1, 100)
    /// yields 1 to 99, so a CaptiveChance of 30 succeeds on 30 of the 99 values.
    /// </summary>
    public bool Kill2Bubble(AAgent aAgent) {

        if (aAgent.IsHero)
            return false;
        if (!aAgent.IsCreatures)
            return false;
        if (!bShouldCapture)
            return false;

        float randomChance = Random.Range(1, 100);
        if (randomChance <= ReasearchComp.CaptiveChance) {
            DroppedPickup_Bubble dp = MonoSingleton<FactoryDroppedPickup>.Instance.DropBubble(aAgent.Location) as DroppedPickup_Bubble;
            if (null != dp) {
                dp.TeamID = TeamID;
                dp.SetSoliderID( aAgent.AvatarID );
                dp.SetPickupColor( aAgent.AvatarColor );

                // Non-local controllers claim the bubble themselves after 0.3 seconds, while a
                // local controller leaves it in place.
                if (!IsLocalControll) {
                    // AutoBubble after few seconds
                    StartCoroutine(doDelayAction(0.3f, ()=> {
                        CaptureSoldier(dp);
                    }));
                }
            }
            // Returns true even when the factory returned no bubble, so no tombstone is dropped
            // either.
            return true;
        }
        return false;
    }

    public void Kill2TombStone(AAgent aAgent) {

        if (null == aAgent)
            return;

        float randomChance = Random.Range(1, 100);
        // Uses the same 1 to 99 roll, compared against TombStoneChance.
        if (randomChance <= ReasearchComp.TombStoneChance) {
            // Drops population minus 1 stones, with at least 1. For population 4 that is 3 stones:
            // one at the agent's spot and two scattered randomly around it.
            int iCount = Mathf.Max(1, aAgent.Population - 1);
            float unitRad = Mathf.PI * 2 / iCount;
            for (int i = 0; i < iCount; i++) {
                Vector3 unitPos = aAgent.Location;
                if (0 < i) {
                    // 본체는 중앙에 나머지는 원형으로
                    Vector2 unitVec = Random.insideUnitCircle;
                    // Each offset lies inside a unit circle, so every scattered stone lands within
                    // one unit of the body.
                    unitPos.x += unitVec.x * Mathf.Sin(unitRad * i);
                    unitPos.z += unitVec.y * Mathf.Cos(unitRad * i);
                }

                DroppedPickup_TombStone dp = MonoSingleton<FactoryDroppedPickup>.Instance.DropTombStone(unitPos) as DroppedPickup_TombStone;
                if (null != dp) {
                    // The stone keeps the dead agent's team, not this controller's team.
                    dp.TeamID = aAgent.TeamID;
                    dp.SoliderID = (1 < aAgent.AvatarID) ? 0 : aAgent.AvatarID; // 1(Priest)의 이름을 제거
                    dp.SetPickupColor( aAgent.AvatarColor );
                }
            }
        }
    }
    #endregion

    #region Notify Handle Methods
    public void CaptureSoldier(DroppedPickup_Bubble dpBubble) {
        // The HasHidden check keeps an already-consumed bubble from spawning a second soldier.
        if (null != dpBubble && !dpBubble.HasHidden) {
            int newSoldierID = dpBubble.SoliderID;
            int killedTeamID = dpBubble.TeamID;

            AAgent spawnActor = spawnAgent(newSoldierID, dpBubble.transform.position);
            // The captured soldier arrives at half health. NeedDisappear makes its later death
            // skip the bubble and tombstone drops in doAgent_Died.
            spawnActor.ChangeHealth(-(int)(spawnActor.MaxHealth*0.5f));
            spawnActor.NeedDisappear = true;

            dpBubble.DestroyPickup();

            if (null != ScoreComp) {

                // Capturing scores two points per population.
                int addScore = spawnActor.Population * 2;
                ScoreComp.AddScore(addScore);
            }
        }
    }

    public bool ReviveSoldier(bool isSelf=false, int revAmount=5) {
        
        if (IsNeutralControll) return false;
        if (IsUpperLimit_Troops) return false;
        
        // The revive count is capped by free population: with a limit of 20, a population of 17
        // and revAmount 5, at most 3 stones are revived. The budget counts stones, not population.
        int availCost = ReasearchComp.TroopsUpperLimit - TeamPopulationCount;
        revAmount = Mathf.Min(revAmount, availCost);

        List<DroppedPickup_TombStone> AllTS = isSelf ? AllTS_Self : AllTS_Other;

        while (0 < AllTS.Count) {

            DroppedPickup_TombStone dpTS = AllTS[0];
            // Hidden stones are dropped from the queue without using up the budget.
            if (!dpTS.HasHidden) {
                Vector3 spawnPos = dpTS.transform.position;
                spawnPos.y = Location.y;

                int newSoldierID = dpTS.SoliderID;
                if (0 == newSoldierID) newSoldierID = ReasearchComp.CanBecomeFirebat ? 1 : 0;
                
                AAgent spawnActor = spawnAgent(newSoldierID, spawnPos);
                // Revived soldiers keep only 30 percent of their maximum health and leave no drops
                // when they die.
                spawnActor.ChangeHealth(-(int)(spawnActor.MaxHealth*0.7f));
                spawnActor.NeedDisappear = true;

                dpTS.DestroyPickup();
                revAmount--;

                if (null != ScoreComp) {

                    int addScore = spawnActor.Population;
                    ScoreComp.AddScore(addScore);
                }
            }
            AllTS.RemoveAt(0);
            // Stops once the budget is spent, leaving the remaining stones queued. It returns true
            // even when nothing was revived.
            if (0 >= revAmount) break;
        }
        return true;
        
    }

    // Agent Direct Messages
    protected void doAgent_Died (AAgent aAgent, AAgent aKiller) {

        // If Died, Suicide
        // If CaptiveChance, Create Bubble
        // else create tombstone

        bool bCaptive = aAgent.CanCaptive;
        // An agent flagged NeedDisappear, or one killed with no killer, leaves neither a bubble
        // nor a tombstone. Otherwise the killer's controller makes the rolls.
        if (!aAgent.NeedDisappear && null != aKiller) {
            AIController aCtl = aKiller.Controller as AIController;
            if (bCaptive && null != aCtl) bCaptive = aCtl.Kill2Bubble(aAgent);
            if (!bCaptive && null != aCtl) aCtl.Kill2TombStone(aAgent);
        }

        // broadcast msg to event listeners
        Messenger<AAgent, AAgent>.Broadcast(MessageTypes.AgentDie, aAgent, aKiller);

        // remove from tactical manager if AController's agent
        // after spawning pawn to queue
        aAgent.UnPossessed();

        // Deactivated before being handed back to the factory pool.
        aAgent.gameObject.SetActive(false);
        MonoSingleton<FactoryPawns>.Instance.Despawn(aAgent.gameObject);
    }
    #endregion

    #region AController Messages
    /// <summary>
    /// A lethal hit removes the agent from TeamAgents through NotifyAgentDied; an entry that is
    /// dead, not an AAgent or survives the hit is taken out here.
    /// </summary>
    protected void doAgent_KillAll(GameObject thisKiller) {

        while (0 < tacticalTeam.TeamAgents.Count) {
            TacticalAgent tAgent    =  tacticalTeam.TeamAgents[0];
            AAgent        aAgent    = tAgent.Instigator as AAgent;

            if (null != aAgent && aAgent.IsAlive) {
                // 10000 damage is used as a certain kill, which routes the death through
                // NotifyAgentDied.
                aAgent.TakeDamage(10000, thisKiller, Vector3.zero, Vector3.zero);
            }
            // List.Remove does nothing if the death already removed the entry, so each pass still
            // shrinks the list by one.
            tacticalTeam.TeamAgents.Remove(tAgent);
        }
    }

    protected void doAgent_CaptureAll() {

    }

    /// <summary>
    /// Kills up to needNums living non-hero agents whose AvatarID matches. NeedDisappear means they
    /// leave no drops and give no capture.
    /// </summary>
    protected void doAgent_KillCount(int unitID, int needNums) {
        
        int remainUnits = tacticalTeam.TeamAgents.Count;
        int i = 0;
        while (0 < needNums && i < tacticalTeam.TeamAgents.Count) {

            TacticalAgent tAgent    =  tacticalTeam.TeamAgents[i];
            AAgent        aAgent    = tAgent.Instigator as AAgent;

            if (null != aAgent && aAgent.IsAlive && !aAgent.IsHero && aAgent.AvatarID == unitID) {
                needNums--;
                aAgent.NeedDisappear = true;
                aAgent.TakeDamage(10000, null, Vector3.zero, Vector3.zero);
                // The death removed the entry at i, so the next agent now sits at the same index
                // and i is not advanced.
                if (0 < needNums)
                    continue;
                break;
            }
            i++;
        }
    }

    public void NotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller) {

        AAgent aAgent = thisTarget as AAgent;
        if (null != aAgent) {
            // Worked out before RemoveAgent, so it still reflects the hero slot at the moment of
            // death.
            bool isHeroAgent = (aAgent == this.tacticalHero) && aAgent.IsHero;

            // Update TacticalGroup
            tacticalTeam.RemoveAgent(aAgent.transform);

            // notify target's control
            AAgent aKiller = thisKiller as AAgent;
            // Before doAgent_Died unpossesses the dead, whose controller gives a hero's level.
            if (null != aKiller && null != aKiller.Controller) {
                aKiller.Controller.NotifyKilledAgent(aKiller, aAgent);
            }

            doAgent_Died(aAgent, aKiller);

            // A player side loses when its hero dies, and a neutral side loses when no agents
            // remain. Only a hero's death also wipes the rest of the team, credited to the same
            // killer.
            if ( (!IsNeutralControll && isHeroAgent) || (IsNeutralControll && (0 >= TeamAgentCount)) ) {

                // if Team Lose / All Units have dead.
                if (isHeroAgent) doAgent_KillAll(null != aKiller ? aKiller.gameObject : null);

                // broadcast msg to event listeners
                Messenger<AIController, AIController>.Broadcast(MessageTypes.PlayerDie, this, null != aKiller ? aKiller.Controller : null);
            }
        }
    }

    protected virtual void doAgent_TakeDamage(AAgent aAgent, AAgent aDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {

        
    }

    /// <summary>
    /// Forwards only AAgent targets to the overridable hook, which does nothing in this class.
    /// </summary>
    public void NotifyAgentTakeDamage(ATargetable thisTarget, ATargetable thisDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {
        
        AAgent aAgent = thisTarget as AAgent;
        AAgent aDamager = thisDamager as AAgent;
        if (null != aAgent) {
            doAgent_TakeDamage(aAgent, aDamager, dmgAmount, hitLoc, hitMomentum);
        }
    }

    /// <summary>
    /// Runs on the killer's controller. Experience is the victim's Population, plus a level-based
    /// bonus for a hero, times (1 + ExperGainUP). For example, population 2 with ExperGainUP 0.2
    /// gives 2.4 experience.
    /// </summary>
    public void NotifyKilledAgent(AAgent thisKiller, AAgent thisKilled) {
        
        // notify caller's control
        // if Hero : huge experience
        float gainExper = thisKilled.Population;
        if (thisKilled.IsHero && null != thisKilled.Controller) {
            gainExper += Singleton<DataTable>.Instance.GetHeroGiveExper(thisKilled.Controller.CurrentLevel);
        }
        gainExper *= 1f + ReasearchComp.ExperGainUP;
        
        Notify_AddExprs(gainExper);
    }

    protected virtual void Notify_AddExprs(float expr) {

        UpgradeComp.AddExprs( expr );
        if (null != ScoreComp) {
            // Score is experience times ten, rounded up, so 2.4 experience gives 24 points.
            ScoreComp.AddScore(Mathf.CeilToInt(expr*10f));
        }
    }

    protected void NotifyUpgradeLevel(AController thisCtl, int oldValue, int newValue) {

        if ((null == ReasearchComp) || (null == ReasearchComp.Modifier))
            return;

        // Integer division fires the research each time a multiple of 5 is crossed. Going from 4
        // to 5 gives 0 < 1 and triggers it, while going from 5 to 6 does not.
        if (IsLocalControll && GlobalConst.MAX_LEVELS >= CurrentLevel && oldValue/ 5 < newValue/5) {
            DoResearch((int)EREASEARCH_UPGRADE.AddFormation);
        }

        if (!IsLocalControll) {
            // Both ends are inclusive, so levels oldValue through newValue are all unlocked.
            for (int i=oldValue; i<=newValue; i++) {
                ReasearchComp.Modifier.UnlockUseLevel(i);
            }
        }
    }
    #endregion

    public void DoResearch(int researchID) {
        EREASEARCH_UPGRADE id = (EREASEARCH_UPGRADE)researchID;
        ReasearchComp.ModifyReasearch(id);
    }

    public void DoTrade(int unitID=-1, int unitNums=0, int makeUnitID=-1, int makeUnitNums=0) {
        // Runs only when unitID is 0 or more and makeUnitID is above 0. New units spawn even if
        // fewer than unitNums matching agents existed to be traded away.
        if ( 0 <= unitID && 0 < makeUnitID) {
            doAgent_KillCount(unitID, unitNums);
            for (int i=0; i<makeUnitNums; i++) {
                Vector3 spawnPos = FormationComp.tacticalFormation.SpawnPosition();
                spawnPos.y = Location.y;
                spawnAgent(makeUnitID, spawnPos);
            }
        }
    }
}
