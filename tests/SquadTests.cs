/*
 * Builds units, groups and obstacles from bare GameObjects to check formation slots, the order of
 * leader and membership events, target choice, path finding and obstruction. Later tests run whole
 * maps through HostSession with fixed seeds to check taps, the formation panel, neutral squads,
 * tower-defence waves and robots. The unit-level tests call Engine.Reset first and advance time
 * with Engine.Step or Engine.Run. Several tests end by requiring Engine.LoggedExceptions to be 0,
 * so an exception logged in any frame fails them even when every other assertion holds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SquadTests
{
    /// <summary>
    /// Creates a unit on the given team, with movement, a Rigidbody and a SphereCollider added
    /// before the ACharacter itself.
    /// </summary>
    static ACharacter makeUnit(string name, Vector3 pos, int teamID)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.AddComponent<BaseMoveComponent>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>();
        ACharacter unit = go.AddComponent<ACharacter>();
        unit.TeamID = teamID;
        return unit;
    }

    /// <summary>
    /// Creates a box collider of the given size carrying an AObstacle. isWorld sets
    /// IsWorldGeometry, and isTrigger makes the collider a trigger.
    /// </summary>
    static GameObject makeBox(Vector3 center, Vector3 size, bool isWorld, bool isTrigger = false)
    {
        GameObject go = new GameObject("Box");
        go.transform.position = center;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        go.AddComponent<AObstacle>().IsWorldGeometry = isWorld;
        return go;
    }

    /// <summary>
    /// Passes when the two vectors are within 1e-4 of each other, and puts both vectors in the
    /// failure message.
    /// </summary>
    static void near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void EachFormationsSlotsAreDistinctAndSpaced()
    {
        TacticalFormation fmt = new TacticalFormation();
        // Four gesture points give the GESTURE formation a shape, so it is checked like the
        // others.
        fmt.GesturePoints = new List<Vector3> { Vector3.zero, new Vector3(1f, 0.5f, 0.2f), new Vector3(2f, 0.5f, 0.6f), new Vector3(3f, 0.5f, 1.2f) };
        // For every formation and several squad sizes, slot 0 must be the origin and every pair of
        // slots at least SEPARATION apart, with 1e-3 of slack for float error. The case n = 30
        // alone checks 435 pairs.
        foreach (EFORMATION ef in Enum.GetValues(typeof(EFORMATION)))
        {
            fmt.Formation = ef;
            foreach (int n in new[] { 2, 3, 6, 13, 30 })
            {
                near(Vector3.zero, fmt.SlotOffset(0, n));
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < i; j++)
                    {
                        float dist = (fmt.SlotOffset(i, n) - fmt.SlotOffset(j, n)).magnitude;
                        Assert.True(dist >= TacticalConst.SEPARATION - 1e-3f, ef + " n=" + n + ": slots " + j + " and " + i + " are " + dist + " apart");
                    }
                }
            }
        }
    }

    [Fact]
    public void FormationGivesSlotsAsMoveGoalsAndPlacesAtOnce()
    {
        Engine.Reset();
        TacticalGroup group = new TacticalGroup(1);
        // Four team-1 units at x = 0 to 3.
        for (int i = 0; i < 4; i++) group.AddAgent(makeUnit("U" + i, new Vector3(i, 0f, 0f), 1).transform);
        FormationComponent comp = new GameObject("Squad").AddComponent<FormationComponent>();
        comp.LearnAllFormation();
        comp.SetGroup(group);
        // TRIAL is set once all formations are learned and the group is attached, and the
        // component reports it.
        comp.SetFormation(EFORMATION.TRIAL);
        Assert.Equal(EFORMATION.TRIAL, comp.tfCurrent);

        // ForceToPosition places the units at once. Unit i lands at (5, 0, 5 - i × SEPARATION), a
        // column running back along -z, and gets no move goal.
        comp.ForceToPosition(new Vector3(5f, 0f, 5f));
        for (int i = 0; i < 4; i++)
        {
            near(new Vector3(5f, 0f, 5f - i * TacticalConst.SEPARATION), group.TeamAgents[i].Instigator.Location);
            Assert.False(group.TeamAgents[i].HasMoveGoal);
        }

        // MoveToDestination only sets goals; unit 3 aims at the same column shape around (-5, 0,
        // 5).
        comp.MoveToDestination(new Vector3(-5f, 0f, 5f));
        Assert.True(group.TeamAgents[3].HasMoveGoal);
        near(new Vector3(-5f, 0f, 5f - 3 * TacticalConst.SEPARATION), group.TeamAgents[3].TargetPos);

        // A newcomer's place is the next slot behind the leader; once in, every slot is dealt again.
        Vector3 spawn = comp.tacticalFormation.SpawnPosition();
        // The spawn point is slot 4 at the forced place, not at the new destination.
        near(new Vector3(5f, 0f, 5f - 4 * TacticalConst.SEPARATION), spawn);
        // Adding the unit gives it a goal at slot 4 of the destination, (-5, 0, 5 - 4 ×
        // SEPARATION).
        TacticalAgent newcomer = group.AddAgent(makeUnit("U4", spawn, 1).transform);
        Assert.True(newcomer.HasMoveGoal);
        near(new Vector3(-5f, 0f, 5f - 4 * TacticalConst.SEPARATION), newcomer.TargetPos);

        // The units walk to their goals at their speed and stop there.
        ACharacter unit = group.TeamAgents[0].Instigator;
        // After the modifier is raised by 0.25 and one step runs, the speed is expected to be 2.5
        // to three decimals.
        unit.MovementComponent.SpeedModifier += 0.25f;
        unit.MoveToDestination(group.TeamAgents[0].TargetPos);
        Engine.Step();
        Assert.Equal(2.5f, unit.MovementComponent.Velocity.magnitude, 3);
        // Five seconds are enough to arrive, after which the unit reports arrival and stops
        // moving.
        Engine.Run(5f);
        Assert.True(group.TeamAgents[0].HasArrived());
        Assert.False(unit.IsMoving);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void LeaderChangesWhenTheLeaderIsRemoved()
    {
        Engine.Reset();
        TacticalGroup group = new TacticalGroup(1);
        List<string> events = new List<string>();
        // Each handler logs its event, so the final list also proves the order in which events
        // fire.
        group.OnNotify_AddAgent += (a, i) => events.Add("add " + a.Instigator.name + " " + i);
        group.OnNotify_RemoveAgent += (a, i) => events.Add("remove " + a.Instigator.name + " " + i);
        group.OnNotify_ChangedLeader += (o, n) => events.Add("leader " + (null == o ? "-" : o.Instigator.name) + " " + (null == n ? "-" : n.Instigator.name));

        ACharacter[] units = new ACharacter[3];
        for (int i = 0; i < 3; i++)
        {
            units[i] = makeUnit("U" + i, Vector3.zero, 1);
            // The ratings are 1, 3 and 2, so CalcTeamLeader picks U1, the highest, and moves it to
            // index 0.
            units[i].TeamRating = new[] { 1, 3, 2 }[i];
            group.AddAgent(units[i].transform);
        }
        group.CalcTeamLeader();
        Assert.Equal(units[1], group.Leader.Instigator);
        Assert.Equal(group.Leader, group.TeamAgents[0]);

        // U1 is removed from index 0, and U2, next by rating, becomes leader and moves to the
        // front.
        group.RemoveAgent(units[1].transform);
        Assert.Equal(units[2], group.Leader.Instigator);
        Assert.Equal(group.Leader, group.TeamAgents[0]);

        // SetLeaderAgent overrides the rating, so U0 leads; removing U2 from index 1 leaves U0
        // leading, and removing U0 too leaves no leader.
        group.SetLeaderAgent(units[0].transform);
        group.RemoveAgent(units[2].transform);
        Assert.Equal(units[0], group.Leader.Instigator);
        group.RemoveAgent(units[0].transform);
        Assert.Null(group.Leader);
        // Adds log their indexes 0, 1 and 2. Each removal is logged before the leader change it
        // causes, and a change to no leader passes null, logged as "-".
        Assert.Equal(new[] { "add U0 0", "add U1 1", "add U2 2", "leader - U1", "remove U1 0", "leader U1 U2",
            "leader U2 U0", "remove U2 1", "remove U0 0", "leader U0 -" }, events);
    }

    [Fact]
    public void FindAttackTargetTakesTheNearestDamageableEnemy()
    {
        Engine.Reset();
        TacticalGroup group = new TacticalGroup(1);
        ACharacter self = makeUnit("Self", Vector3.zero, 1);
        group.AddAgent(self.transform);

        ACharacter mate = makeUnit("Mate", new Vector3(1f, 0f, 0f), 1);
        ACharacter dead = makeUnit("Dead", new Vector3(0f, 0f, 1.5f), 2);
        dead.IsAlive = false;
        AObstacle tree = new GameObject("Tree").AddComponent<AObstacle>();
        tree.Location = new Vector3(2f, 0f, 0f);
        ACharacter gone = makeUnit("Gone", new Vector3(-2.5f, 0f, 0f), 2);
        ACharacter far = makeUnit("Far", new Vector3(0f, 0f, -6f), 3);
        ACharacter near = makeUnit("Near", new Vector3(3f, 0f, 3f), 2);
        // The targets are a teammate, a dead enemy, a tree, a destroyed enemy, a team-3 enemy 6
        // away and a team-2 enemy about 4.24 away.
        foreach (ATargetable t in new ATargetable[] { mate, dead, tree, gone, far, near }) group.AddTarget(t);
        UnityEngine.Object.Destroy(gone.gameObject);
        // Object.Destroy takes effect at the end of the frame, so a step is needed before the gone
        // unit counts as destroyed.
        Engine.Step();

        // Near, at about 4.24, is chosen even though the teammate, the dead enemy at 1.5, the tree
        // at 2 and the destroyed enemy at 2.5 are all closer.
        group.FindAttackTarget(0);
        Assert.Equal(near, group.TeamAgents[0].AttackTarget);

        group.RemoveTarget(near);
        // Removing Near leaves Far, an enemy on another team, as the choice.
        group.FindAttackTarget(0);
        Assert.Equal(far, group.TeamAgents[0].AttackTarget);

        far.IsAlive = false;
        // With Far dead no target is left, so agent 0 ends with no attack goal.
        group.FindAttackTarget(0);
        Assert.False(group.TeamAgents[0].HasAttackGoal);
    }

    [Fact]
    public void PathGoesRoundAnObstacleAndAnEnclosedGoalHasNone()
    {
        Engine.Reset();
        // A wall at the origin, 1 wide along x and 6 long along z, covering z from -3 to 3.
        makeBox(Vector3.zero, new Vector3(1f, 1f, 6f), true);
        // A walled pen round (10, 0, 0).
        makeBox(new Vector3(10f, 0f, 2f), new Vector3(5f, 1f, 1f), true);
        makeBox(new Vector3(10f, 0f, -2f), new Vector3(5f, 1f, 1f), true);
        makeBox(new Vector3(8f, 0f, 0f), new Vector3(1f, 1f, 5f), true);
        makeBox(new Vector3(12f, 0f, 0f), new Vector3(1f, 1f, 5f), true);
        BaseMoveComponent mover = new GameObject("Mover").AddComponent<BaseMoveComponent>();

        // The straight line from x = -3 to 3 crosses the wall. The path must therefore have at
        // least one corner, end exactly at the goal, and keep each leg clear for a body of radius
        // 0.1.
        Vector3 from = new Vector3(-3f, 0f, 0.2f), to = new Vector3(3f, 0f, 0f);
        Assert.True(mover.IsPathObstructed(from, to, 0f, false));
        List<Vector3> path = NavigationManager.Instance.FindBestPath(from, to);
        Assert.True(1 < path.Count);
        Assert.Equal(to, path[path.Count - 1]);
        Vector3 corner = from;
        foreach (Vector3 p in path)
        {
            Assert.False(mover.IsPathObstructed(corner, p, 0.1f, false), corner + " to " + p);
            corner = p;
        }

        // A unit standing against the wall still finds its way out.
        Assert.NotEmpty(NavigationManager.Instance.FindBestPath(new Vector3(-0.45f, 0f, 0f), to));

        // An unobstructed goal gives a one-point path holding just the goal.
        Vector3 clear = new Vector3(-3f, 0f, 6f);
        Assert.Equal(new List<Vector3> { clear }, NavigationManager.Instance.FindBestPath(from, clear));
        // No path leads into the closed pen or to a point inside the wall; both give an empty
        // list.
        Assert.Empty(NavigationManager.Instance.FindBestPath(from, new Vector3(10f, 0f, 0f)));
        Assert.Empty(NavigationManager.Instance.FindBestPath(from, new Vector3(0f, 0f, 0f)));
    }

    [Fact]
    public void PathObstructedByWorldGeometryOrWithAllObstaclesByAnySolidTargetable()
    {
        Engine.Reset();
        // The mover here is a full unit at the origin. The floor collider carries no AObstacle and
        // does not block the clear paths below.
        BaseMoveComponent mover = makeUnit("Mover", Vector3.zero, 1).MovementComponent;
        new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(60f, 0.1f, 60f);
        // The obstacles are a solid non-world box at z = 2, a trigger non-world box at z = -2 and
        // a world rock of radius 0.5 at x = 2.
        makeBox(new Vector3(0f, 0f, 2f), Vector3.one, false);
        makeBox(new Vector3(0f, 0f, -2f), Vector3.one, false, true);
        GameObject rock = new GameObject("Rock");
        rock.transform.position = new Vector3(2f, 0f, 0f);
        rock.AddComponent<SphereCollider>().radius = 0.5f;
        rock.AddComponent<AObstacle>().IsWorldGeometry = true;

        Vector3 from = Vector3.zero;
        // The last argument widens the check from world geometry to all obstacles. The box at z =
        // 2 blocks only when it is true, the trigger box never blocks, and the world rock blocks
        // in the shown check.
        Assert.False(mover.IsPathObstructed(from, new Vector3(0f, 0f, 4f), 0.2f, false));
        Assert.True(mover.IsPathObstructed(from, new Vector3(0f, 0f, 4f), 0.2f, true));
        Assert.False(mover.IsPathObstructed(from, new Vector3(0f, 0f, -4f), 0.2f, true));
        Assert.True(mover.IsPathObstructed(from, new Vector3(4f, 0f, 0f), 0.2f, false));
        // Passing 0.8 from the rock's centre: clear for a thin body, blocked for a wide one.
        Assert.False(mover.IsPathObstructed(new Vector3(0f, 0f, 0.8f), new Vector3(4f, 0f, 0.8f), 0.2f, false));
        // 0.5 + 0.2 = 0.7 stays under the 0.8 offset, while 0.5 + 0.4 = 0.9 reaches past it.
        Assert.True(mover.IsPathObstructed(new Vector3(0f, 0f, 0.8f), new Vector3(4f, 0f, 0.8f), 0.4f, false));
    }

    /// <summary>
    /// Each agent must be within 0.2, on the ground plane, of the formation slot with its own
    /// index.
    /// </summary>
    static void inFormation(AIController team)
    {
        for (int i = 0; i < team.TeamAgentCount; i++)
        {
            TacticalAgent agent = team.TeamGroup.TeamAgents[i];
            Vector3 slot = team.FormationComp.tacticalFormation.SlotPosition(i);
            Assert.True((agent.Instigator.Location - slot).Size2D() < 0.2f, "agent " + i + " at " + agent.Instigator.Location + ", slot " + slot);
        }
    }

    [Fact]
    public void TapOnTheFloorSendsTheSquadThereInFormationAndShowsTheIndicator()
    {
        UnityEngine.Random.InitState(8);
        HostSession session = new HostSession("Map_CP_01");
        AIPlayer player = MonoSingleton<GameManager>.Instance.thisPlayer;
        // The hero starts more than 3 from the tap point, so reaching it proves the squad moved.
        Assert.True(3f < (player.TeamHero.Location - new Vector3(3f, 0f, -7f)).Size2D());

        // The tap puts a green indicator at (3, 0.5, -7) with its fade tween running.
        session.Run("tap 3 -7");
        Transform indicator = GameObject.Find("Indicator").transform;
        near(new Vector3(3f, 0.5f, -7f), indicator.position);
        Assert.Equal(Color.green, indicator.GetComponentInChildren<SpriteRenderer>().color);
        Assert.True(indicator.GetComponentInChildren<TweenAlpha>().enabled);

        session.Run("wait 5");
        // Five seconds later the team line shows the hero at (3.0, -7.0) with full health and 4 of
        // 25 troops, and every agent is in its slot.
        Assert.Contains("team 1 Player(Clone) lv 1 score 0 troops 4/25 hero 300/300 at (3.0, -7.0)", session.Run("show"));
        inFormation(player);

        // A tap off the map hits nothing and leaves the squad where it is.
        session.Run("tap 500 500");
        session.Run("wait 1");
        Assert.Contains("hero 300/300 at (3.0, -7.0)", session.Run("show"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void FormationPanelSelectsTheCurrentFormationAndAClickPicksAnother()
    {
        UnityEngine.Random.InitState(16);
        HostSession session = new HostSession("Map_CP_01");
        AIPlayer player = MonoSingleton<GameManager>.Instance.thisPlayer;
        string screen = session.Run("show");
        // The panel lists four formation buttons and marks only NORMAL as selected.
        Assert.Contains("buttons: FmtNORMAL FmtV FmtSQUARE FmtCIRCLE", screen);
        Assert.Contains("image FmtNORMALSelected: Selected", screen);
        Assert.DoesNotContain("image FmtVSelected", screen);

        // Clicking V moves the mark to V and sets the squad's formation.
        session.Run("click FmtV");
        screen = session.Run("show");
        Assert.Contains("image FmtVSelected: Selected", screen);
        Assert.DoesNotContain("image FmtNORMALSelected", screen);
        Assert.Equal(EFORMATION.V, player.FormationComp.tfCurrent);
        // The squad takes the new formation where it stands.
        session.Run("wait 3");
        inFormation(player);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void NeutralSquadsPatrolStrikeBackAndComeBackStrongerAndBotsRespawn()
    {
        UnityEngine.Random.InitState(5);
        HostSession session = new HostSession("Map_FA_01");
        // The test follows the neutral squad whose x is positive.
        AINeutral neutral = Array.Find(UnityEngine.Object.FindObjectsOfType<AINeutral>(), n => 0f < n.Location.x);
        Vector3 born = neutral.Location;
        session.Run("wait 5");
        // After five seconds the squad heads for (9, 0, 5) and has moved more than 1.
        near(new Vector3(9f, 0f, 5f), neutral.FormationComp.tacticalFormation.Destination);
        Assert.True(1f < (neutral.Location - born).Size2D());

        // Hit by a bot, the squad turns on the bot.
        AIRobot bot = UnityEngine.Object.FindObjectOfType<AIRobot>();
        // One point of damage from the bot hero turns the squad's destination to the bot's
        // location at once.
        neutral.TeamGroup.TeamAgents[0].Instigator.TakeDamage(1, bot.TeamHero.gameObject, Vector3.zero, Vector3.zero);
        near(bot.Location, neutral.FormationComp.tacticalFormation.Destination);

        // With both squads killed, the neutral team shows as down, and the bot stays paused until
        // it respawns, alive, within six seconds.
        neutral.Kill2All();
        bot.Kill2All();
        session.Run("wait 0.1");
        Assert.Contains("team 0 Neutral (down)", session.Run("show"));
        Assert.True(bot.IsPauseAI);
        session.Run("wait 6");
        Assert.False(bot.IsPauseAI);
        Assert.True(bot.TeamHero.IsAlive);

        // Back where it was born after 10 to 20 s (and the next 5 s respawn tick), its least and most size one unit up.
        while (neutral.IsPauseAI && Time.time < 31f) Engine.Step();
        Assert.False(neutral.IsPauseAI);
        Assert.True(15f < Time.time);
        // The private AllMaxMins field is read by reflection, and its first entry must hold 3 and
        // 6 in x and y. The squad comes back with 3 to 5 members near where it was born.
        Vector3[] sizes = (Vector3[])typeof(AINeutral).GetField("AllMaxMins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(neutral);
        Assert.Equal(new Vector2(3f, 6f), new Vector2(sizes[0].x, sizes[0].y));
        Assert.InRange(neutral.TeamAgentCount, 3, 5);
        Assert.True((neutral.Location - born).Size2D() < 1f);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void TowerDefenceSendsGrayWavesToTheCentreOneSoldierMoreEachWave()
    {
        UnityEngine.Random.InitState(6);
        HostSession session = new HostSession("Map_TD_01");
        List<AIRobot> waves = new List<AIRobot>();
        List<float> times = new List<float>();
        List<int> sizes = new List<int>();
        // Every 0.1 s until 26.5 s, each new robot is recorded with its time and size. Each wave
        // must be team 0 and gray, spawn more than 12 from the centre, and head for the centre at
        // its own height.
        while (Time.time < 26.5f)
        {
            Engine.Run(0.1f);
            foreach (AIRobot wave in UnityEngine.Object.FindObjectsOfType<AIRobot>())
            {
                if (waves.Contains(wave)) continue;
                waves.Add(wave);
                times.Add(Time.time);
                sizes.Add(wave.TeamAgentCount);
                Assert.Equal(0, wave.TeamID);
                Assert.Equal(Color.gray, wave.TeamColor);
                Assert.True(12f < wave.Location.magnitude);
                near(new Vector3(0f, wave.Location.y, 0f), wave.FormationComp.tacticalFormation.Destination);
            }
            // Once past 13.9 s with only one wave out, that wave must be within 6 of the centre.
            if (1 == waves.Count && 13.9f < Time.time) Assert.True(waves[0].Location.magnitude < 6f, "wave 1 at " + waves[0].Location);
        }
        // There must be three waves: the first between 3 and 3.15 s, then gaps of about 11 and 12
        // s with 0.15 of slack for the 0.1 s sampling. Each wave has one soldier more than the
        // last.
        Assert.Equal(3, waves.Count);
        Assert.InRange(times[0], 3f, 3.15f);
        Assert.InRange(times[1] - times[0], 10.85f, 11.15f);
        Assert.InRange(times[2] - times[1], 11.85f, 12.15f);
        Assert.Equal(new[] { sizes[0], sizes[0] + 1, sizes[0] + 2 }, sizes);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    /// <summary>
    /// Sums the research component's Value over the upgrade enum, counting only values below 100,
    /// to compare how much two teams have researched.
    /// </summary>
    static float researched(AIController team)
    {
        float sum = 0f;
        foreach (EREASEARCH_UPGRADE e in Enum.GetValues(typeof(EREASEARCH_UPGRADE)))
        {
            if (100 > (int)e) sum += team.ReasearchComp.Value(e);
        }
        return sum;
    }

    [Fact]
    public void RobotsRecruitAtBarracksAttackFollowPathsResearchAndTradeBySchool()
    {
        UnityEngine.Random.InitState(22);
        HostSession session = new HostSession("Map_FA_01");
        List<AIRobot> bots = new List<AIRobot>(UnityEngine.Object.FindObjectsOfType<AIRobot>());
        Assert.Equal(4, bots.Count);
        // Holds the unit ID each bot's school trades for. The school written into aiSchool is that
        // ID plus one, giving 2, 3, 2, 3.
        int[] schoolUnit = { 1, 2, 1, 2 };
        for (int i = 0; i < bots.Count; i++) Engine.SetField(bots[i], "aiSchool", (AIRobot.EAI_SCHOOL)(1 + schoolUnit[i]));
        Vector3[] start = Array.ConvertAll(bots.ToArray(), b => b.Location);
        int[] troops = Array.ConvertAll(bots.ToArray(), b => b.TeamPopulationCount);
        float[] walked = new float[bots.Count];
        bool recruited = false, attacked = false;
        int done = -1;
        // Until a bot is done at a barrack: on entering it recruits till the stock runs out, then trades.
        while (0 > done && Time.time < 45f)
        {
            // Each step records how far each active bot has got from its start, whether any bot
            // gained population while at a barrack, and whether any had a target or an agent with
            // an attack goal. done becomes the last bot found with recruiting finished.
            Engine.Step();
            for (int i = 0; i < bots.Count; i++)
            {
                AIRobot b = bots[i];
                if (b.IsPauseAI) continue;
                walked[i] = Mathf.Max(walked[i], (b.Location - start[i]).Size2D());
                recruited |= b.IsBarrackPresent && troops[i] < b.TeamPopulationCount;
                attacked |= null != b.TargetPtr || b.TeamGroup.TeamAgents.Exists(a => a.HasAttackGoal);
                if (b.IsRecruitFinish) done = i;
            }
        }
        // Some bot must finish recruiting before 45 s.
        Assert.True(0 <= done);
        // Its school's trade turned marines into firebats or machines.
        Assert.True(0 < bots[done].TeamGroup.GetAgentCount(schoolUnit[done]));
        // Every bot must at some point have been more than 1.5 from its start.
        Assert.All(walked, d => Assert.True(1.5f < d));
        Assert.True(recruited);
        Assert.True(attacked);
        // Levels gained (bots are levelled on spawn) are spent on research; the player at level 1 has none.
        float none = researched(MonoSingleton<GameManager>.Instance.thisPlayer);
        // At least one bot must be above level 1, and any such bot must have researched more than
        // the player.
        Assert.Contains(bots, b => 1 < b.CurrentLevel);
        foreach (AIRobot b in bots) Assert.True(1 == b.CurrentLevel || none < researched(b));
        Assert.Equal(0, Engine.LoggedExceptions);
    }
}
