using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SquadTests
{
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

    static void near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void EachFormationsSlotsAreDistinctAndSpaced()
    {
        TacticalFormation fmt = new TacticalFormation();
        fmt.GesturePoints = new List<Vector3> { Vector3.zero, new Vector3(1f, 0.5f, 0.2f), new Vector3(2f, 0.5f, 0.6f), new Vector3(3f, 0.5f, 1.2f) };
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
        for (int i = 0; i < 4; i++) group.AddAgent(makeUnit("U" + i, new Vector3(i, 0f, 0f), 1).transform);
        FormationComponent comp = new GameObject("Squad").AddComponent<FormationComponent>();
        comp.LearnAllFormation();
        comp.SetGroup(group);
        comp.SetFormation(EFORMATION.TRIAL);
        Assert.Equal(EFORMATION.TRIAL, comp.tfCurrent);

        comp.ForceToPosition(new Vector3(5f, 0f, 5f));
        for (int i = 0; i < 4; i++)
        {
            near(new Vector3(5f, 0f, 5f - i * TacticalConst.SEPARATION), group.TeamAgents[i].Instigator.Location);
            Assert.False(group.TeamAgents[i].HasMoveGoal);
        }

        comp.MoveToDestination(new Vector3(-5f, 0f, 5f));
        Assert.True(group.TeamAgents[3].HasMoveGoal);
        near(new Vector3(-5f, 0f, 5f - 3 * TacticalConst.SEPARATION), group.TeamAgents[3].TargetPos);

        // A newcomer's place is the next slot behind the leader; once in, every slot is dealt again.
        Vector3 spawn = comp.tacticalFormation.SpawnPosition();
        near(new Vector3(5f, 0f, 5f - 4 * TacticalConst.SEPARATION), spawn);
        TacticalAgent newcomer = group.AddAgent(makeUnit("U4", spawn, 1).transform);
        Assert.True(newcomer.HasMoveGoal);
        near(new Vector3(-5f, 0f, 5f - 4 * TacticalConst.SEPARATION), newcomer.TargetPos);

        // The units walk to their goals at their speed and stop there.
        ACharacter unit = group.TeamAgents[0].Instigator;
        unit.MovementComponent.SpeedModifier += 0.25f;
        unit.MoveToDestination(group.TeamAgents[0].TargetPos);
        Engine.Step();
        Assert.Equal(2.5f, unit.MovementComponent.Velocity.magnitude, 3);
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
        group.OnNotify_AddAgent += (a, i) => events.Add("add " + a.Instigator.name + " " + i);
        group.OnNotify_RemoveAgent += (a, i) => events.Add("remove " + a.Instigator.name + " " + i);
        group.OnNotify_ChangedLeader += (o, n) => events.Add("leader " + (null == o ? "-" : o.Instigator.name) + " " + (null == n ? "-" : n.Instigator.name));

        ACharacter[] units = new ACharacter[3];
        for (int i = 0; i < 3; i++)
        {
            units[i] = makeUnit("U" + i, Vector3.zero, 1);
            units[i].TeamRating = new[] { 1, 3, 2 }[i];
            group.AddAgent(units[i].transform);
        }
        group.CalcTeamLeader();
        Assert.Equal(units[1], group.Leader.Instigator);
        Assert.Equal(group.Leader, group.TeamAgents[0]);

        group.RemoveAgent(units[1].transform);
        Assert.Equal(units[2], group.Leader.Instigator);
        Assert.Equal(group.Leader, group.TeamAgents[0]);

        group.SetLeaderAgent(units[0].transform);
        group.RemoveAgent(units[2].transform);
        Assert.Equal(units[0], group.Leader.Instigator);
        group.RemoveAgent(units[0].transform);
        Assert.Null(group.Leader);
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
        foreach (ATargetable t in new ATargetable[] { mate, dead, tree, gone, far, near }) group.AddTarget(t);
        UnityEngine.Object.Destroy(gone.gameObject);
        Engine.Step();

        group.FindAttackTarget(0);
        Assert.Equal(near, group.TeamAgents[0].AttackTarget);

        group.RemoveTarget(near);
        group.FindAttackTarget(0);
        Assert.Equal(far, group.TeamAgents[0].AttackTarget);

        far.IsAlive = false;
        group.FindAttackTarget(0);
        Assert.False(group.TeamAgents[0].HasAttackGoal);
    }

    [Fact]
    public void PathGoesRoundAnObstacleAndAnEnclosedGoalHasNone()
    {
        Engine.Reset();
        makeBox(Vector3.zero, new Vector3(1f, 1f, 6f), true);
        // A walled pen round (10, 0, 0).
        makeBox(new Vector3(10f, 0f, 2f), new Vector3(5f, 1f, 1f), true);
        makeBox(new Vector3(10f, 0f, -2f), new Vector3(5f, 1f, 1f), true);
        makeBox(new Vector3(8f, 0f, 0f), new Vector3(1f, 1f, 5f), true);
        makeBox(new Vector3(12f, 0f, 0f), new Vector3(1f, 1f, 5f), true);
        BaseMoveComponent mover = new GameObject("Mover").AddComponent<BaseMoveComponent>();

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

        Vector3 clear = new Vector3(-3f, 0f, 6f);
        Assert.Equal(new List<Vector3> { clear }, NavigationManager.Instance.FindBestPath(from, clear));
        Assert.Empty(NavigationManager.Instance.FindBestPath(from, new Vector3(10f, 0f, 0f)));
        Assert.Empty(NavigationManager.Instance.FindBestPath(from, new Vector3(0f, 0f, 0f)));
    }

    [Fact]
    public void PathObstructedByWorldGeometryOrWithAllObstaclesByAnySolidTargetable()
    {
        Engine.Reset();
        BaseMoveComponent mover = makeUnit("Mover", Vector3.zero, 1).MovementComponent;
        new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(60f, 0.1f, 60f);
        makeBox(new Vector3(0f, 0f, 2f), Vector3.one, false);
        makeBox(new Vector3(0f, 0f, -2f), Vector3.one, false, true);
        GameObject rock = new GameObject("Rock");
        rock.transform.position = new Vector3(2f, 0f, 0f);
        rock.AddComponent<SphereCollider>().radius = 0.5f;
        rock.AddComponent<AObstacle>().IsWorldGeometry = true;

        Vector3 from = Vector3.zero;
        Assert.False(mover.IsPathObstructed(from, new Vector3(0f, 0f, 4f), 0.2f, false));
        Assert.True(mover.IsPathObstructed(from, new Vector3(0f, 0f, 4f), 0.2f, true));
        Assert.False(mover.IsPathObstructed(from, new Vector3(0f, 0f, -4f), 0.2f, true));
        Assert.True(mover.IsPathObstructed(from, new Vector3(4f, 0f, 0f), 0.2f, false));
        // Passing 0.8 from the rock's centre: clear for a thin body, blocked for a wide one.
        Assert.False(mover.IsPathObstructed(new Vector3(0f, 0f, 0.8f), new Vector3(4f, 0f, 0.8f), 0.2f, false));
        Assert.True(mover.IsPathObstructed(new Vector3(0f, 0f, 0.8f), new Vector3(4f, 0f, 0.8f), 0.4f, false));
    }
}
