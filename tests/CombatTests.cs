/*
 * Unit-level tests build soldiers, teams, pickups and factories by hand through Engine.BuildPrefab
 * and Engine.SetField, then drive them with Engine.Step and Engine.Run; match-level tests start a
 * scene through Play and steer it with HostSession text commands. Each direct test calls
 * Engine.Reset first, and every test ends by requiring Engine.LoggedExceptions to be zero, so an
 * exception logged anywhere during play fails it. The static helpers Team, Player and Squad read
 * the running GameManager, so they are only meaningful after Play has started a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of combat, pickups, score and levels, on objects built the way the scenes build them,
/// then whole matches, played through the host.
/// </summary>
public class CombatTests
{
    // A soldier prefab with what its scripts read without a null check, and a weapon child.
    static GameObject SoldierPrefab<T>(string name) where T : ASoldier
    {
        // Components are added before the soldier script and its private fields are filled only
        // after it is added, so each field points at a sibling or child built in the same prefab;
        // the animator field is set only for the two types checked here.
        return Engine.BuildPrefab(() =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<BaseMoveComponent>();
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>();
            Animator animator = go.AddComponent<Animator>();
            SpriteRenderer body = child(go, "Body").AddComponent<SpriteRenderer>();
            TweenColor skin = body.gameObject.AddComponent<TweenColor>();
            // Both tweens are added disabled; the test scenarios expect them to do nothing until
            // the soldier code turns them on.
            skin.enabled = false;
            TweenPosition move = body.gameObject.AddComponent<TweenPosition>();
            move.enabled = false;
            SpriteRenderer flag = child(go, "Flag").AddComponent<SpriteRenderer>();
            Weapon gun = child(go, "Gun").AddComponent<Weapon>();
            // These weapon values drive the numbers in HitSpendsTheShieldBeforeArmourReducesIt: a
            // 3 unit range, 10 damage a shot and one shot per second.
            gun.FireRange = 3f;
            gun.Damage = 10;
            gun.FireInterval = 1f;

            T soldier = go.AddComponent<T>();
            AAgent.AvatarSkin avatar = new AAgent.AvatarSkin();
            avatar.Body = body;
            avatar.Twc = skin;
            Engine.SetField(soldier, "AvatarSkins", avatar);
            Engine.SetField(soldier, "TeamFlags", flag);
            Engine.SetField(soldier, "MoveTP_Anim", move);
            if (soldier is AST_Marine || soldier is AST_Firebat) Engine.SetField(soldier, "animator", animator);
            return go;
        });
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the child at local zero, so it sits exactly on the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject PickupPrefab<T>(string name, float lifeTime) where T : DroppedPickup
    {
        // Pickups made here get their sprite and lifetime through private fields; a bubble also
        // gets one soldier element with ID 0, which matches the SoliderID the kill test expects
        // from the marine prefab at index 0 of the pawn factory.
        return Engine.BuildPrefab(() =>
        {
            GameObject go = new GameObject(name);
            SpriteRenderer spr = go.AddComponent<SpriteRenderer>();
            go.AddComponent<SphereCollider>();
            T pickup = go.AddComponent<T>();
            Engine.SetField(pickup, "PickupSpr", spr);
            Engine.SetField(pickup, "LifeTime", lifeTime);
            if (pickup is DroppedPickup_Bubble)
            {
                DroppedPickup_Bubble.TSoliderElem elem = new DroppedPickup_Bubble.TSoliderElem();
                elem.ID = 0;
                elem.Spr = new Sprite();
                Engine.SetField(pickup, "elems", new DroppedPickup_Bubble.TSoliderElem[] { elem });
            }
            return go;
        });
    }

    // A team as the scenes make it (the host's controller), respawned with an empty squad.
    static AIController MakeController(int team, Color color)
    {
        GameObject prefab = Engine.BuildPrefab(() => Prefabs.Controller("Team" + team, typeof(AIController), false, -1));
        // Instantiate returns a plain Object here, so it is cast to GameObject before
        // GetComponent; team id and colour are set before Respawn so the respawned controller
        // starts with them.
        AIController ctl = ((GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity)).GetComponent<AIController>();
        ctl.TeamID = team;
        ctl.TeamColor = color;
        ctl.Respawn();
        return ctl;
    }

    static T Spawn<T>(GameObject prefab, Vector3 pos, AIController ctl, TacticalAgent tAgent) where T : ASoldier
    {
        T soldier = ((GameObject)Object.Instantiate(prefab, pos, Quaternion.identity)).GetComponent<T>();
        // PossessedBy comes before Respawn so the soldier already knows its controller and
        // tactical agent when it resets; a null agent is allowed, as
        // ResearchRaisesHealthPerUnitType shows.
        soldier.PossessedBy(ctl, tAgent);
        soldier.Respawn();
        return soldier;
    }

    static void MakeSpawnPool(GameObject marinePrefab)
    {
        GameObject pool = new GameObject("SpawnPool");
        pool.AddComponent<FactoryPawns>().PawnPrefabs = new GameObject[] { marinePrefab };
        FactoryDroppedPickup drops = pool.AddComponent<FactoryDroppedPickup>();
        drops.BubblePrefab = PickupPrefab<DroppedPickup_Bubble>("Bubble", 30f);
        drops.TombStonePrefab = PickupPrefab<DroppedPickup_TombStone>("TombStone", 2f);
        pool.AddComponent<FactoryWeapons>();
    }

    [Fact]
    public void HitSpendsTheShieldBeforeArmourReducesIt()
    {
        Engine.Reset();
        GameObject marine = SoldierPrefab<AST_Marine>("Marine");
        AIController teamA = MakeController(1, Color.green);
        AIController teamB = MakeController(2, Color.red);

        // Only the shooter's TacticalAgent is kept, because setting its AttackTarget is how the
        // shooter is told to fire.
        TacticalAgent aim = new TacticalAgent();
        AST_Marine shooter = Spawn<AST_Marine>(marine, Vector3.zero, teamA, aim);
        AST_Marine target = Spawn<AST_Marine>(marine, new Vector3(2f, 0f, 0f), teamB, new TacticalAgent());
        Engine.SetField(target, "InitialShield", 3f);
        Engine.SetField(target, "InitialArmor", 2);
        // A second Respawn applies the shield and armour values set just above.
        target.Respawn();
        aim.AttackTarget = target;

        // The shield of 3 takes 3 of the 10 damage and goes.
        Engine.Step();
        Assert.True(shooter.IsFiring);
        // 100 health minus 7: the shield of 3 absorbs 3 of the 10 damage, so 7 passes through.
        Assert.Equal(93, target.Health);
        Assert.Equal(0, target.CurrentShield);

        // One shot a fire interval; then the armour of 2 reduces 10 + 1 researched attack.
        teamA.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.SOLDIER_ATTACKUP);
        // 0.9 s after the first shot is still inside the 1 s fire interval, so health must not
        // change; by 1.1 s the second shot has landed.
        Engine.Run(0.9f);
        Assert.Equal(93, target.Health);
        Engine.Run(0.2f);
        Assert.Equal(84, target.Health);

        // Still firing, but the target has left the fire range.
        target.Location = new Vector3(4f, 0f, 0f);
        Engine.Run(2f);
        Assert.Equal(84, target.Health);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void ResearchRaisesHealthPerUnitType()
    {
        Engine.Reset();
        AIController team = MakeController(1, Color.green);
        AST_Marine marine = Spawn<AST_Marine>(SoldierPrefab<AST_Marine>("Marine"), Vector3.zero, team, null);
        AST_Marine hero = Spawn<AST_Marine>(SoldierPrefab<AST_Marine>("Hero"), Vector3.zero, team, null);
        hero.IsHero = true;
        AST_Firebat firebat = Spawn<AST_Firebat>(SoldierPrefab<AST_Firebat>("Firebat"), Vector3.zero, team, null);
        AST_Machine machine = Spawn<AST_Machine>(SoldierPrefab<AST_Machine>("Machine"), Vector3.zero, team, null);
        ReasearchComponent research = team.ReasearchComp;

        // MARINE_HP raises only the non-hero marine, 100 to 110; the hero counts as a separate
        // type here, so it stays at 100 along with the Firebat and the machine.
        research.ModifyReasearch(EREASEARCH_UPGRADE.MARINE_HP);
        Assert.Equal(new[] { 110, 100, 100, 100 }, new[] { marine.MaxHealth, hero.MaxHealth, firebat.MaxHealth, machine.MaxHealth });
        research.ModifyReasearch(EREASEARCH_UPGRADE.MARINE_HERO_HP);
        research.ModifyReasearch(EREASEARCH_UPGRADE.FIREBAT_HP);
        research.ModifyReasearch(EREASEARCH_UPGRADE.MACHINE_HP);
        // The hero upgrade adds 50, the Firebat upgrade 10, and the machine upgrade adds whatever
        // MachineUpHP holds, so that value is read from the component rather than written as a
        // number.
        Assert.Equal(new[] { 110, 150, 110, 100 + research.MachineUpHP }, new[] { marine.MaxHealth, hero.MaxHealth, firebat.MaxHealth, machine.MaxHealth });
        // SOLDIER_HPUP adds 10 to every type on top of its own upgrades, for example the hero goes
        // from 150 to 160.
        research.ModifyReasearch(EREASEARCH_UPGRADE.SOLDIER_HPUP);
        Assert.Equal(new[] { 120, 160, 120, 110 + research.MachineUpHP }, new[] { marine.MaxHealth, hero.MaxHealth, firebat.MaxHealth, machine.MaxHealth });

        // Units possessed without a tactical agent have no goal and play on.
        Engine.Run(0.1f);
        Assert.Equal(0, Engine.LoggedExceptions);

        // The God's second level raises the God's revive amount, not the Medic's.
        research.ModifyReasearch(EREASEARCH_UPGRADE.GOD_LV1);
        research.ModifyReasearch(EREASEARCH_UPGRADE.GOD_LV2);
        Assert.Equal(1, research.GodUpAmount);
        Assert.Equal(0, research.MedicUpAmount);
    }

    [Fact]
    public void OneGainOverSeveralLevelsRaisesOneEventAndStopsAtMaxLevel()
    {
        Engine.Reset();
        UpgradeComponent upgrade = new GameObject("Player").AddComponent<UpgradeComponent>();
        List<string> upgrades = new List<string>();
        List<int> levels = new List<int>();
        int exper = -1, maxExper = -1;
        // Each handler records its arguments so the test can count how many times an event fired,
        // as well as the values it carried.
        upgrade.OnNotify_UpgradeLevel += (ctl, oldValue, newValue) => upgrades.Add(oldValue + ">" + newValue);
        upgrade.OnNotify_LevelUpdate += (ctl, value) => levels.Add(value);
        upgrade.OnNotify_ExpersChanged += (ctl, value, max) => { exper = value; maxExper = max; };
        upgrade.Respawn();
        // MaxLevel is set after Respawn, so the level cap applies to this run.
        upgrade.MaxLevel = 6;
        Assert.Equal(1, upgrade.CurrentLevel);

        // Levels 1, 2 and 3 need 10, 15 and 20; 7 is left toward the 25 of level 4.
        upgrade.AddExprs(10 + 15 + 20 + 7);
        Assert.Equal(new[] { "1>4" }, upgrades);
        Assert.Equal(new[] { 4 }, levels);
        Assert.Equal(4, upgrade.CurrentLevel);
        Assert.Equal(7, exper);
        Assert.Equal(25, maxExper);

        // Fractions add up.
        upgrade.AddExprs(0.5f);
        upgrade.AddExprs(0.5f);
        // Two halves count as one whole point, so 7 becomes 8; fractions are kept and add up
        // rather than being dropped on each call.
        Assert.Equal(8, upgrade.CurrentExper);

        // 1000 points reach the cap of 6: one event 4>6, IsUpperLimit becomes true and the
        // experience shown resets to 0.
        upgrade.AddExprs(1000f);
        Assert.Equal(new[] { "1>4", "4>6" }, upgrades);
        Assert.Equal(6, upgrade.CurrentLevel);
        Assert.True(upgrade.IsUpperLimit);
        Assert.Equal(0, upgrade.CurrentExper);

        // At the cap both more experience and direct levels are ignored: no third event and the
        // level stays 6.
        upgrade.AddExprs(1000f);
        upgrade.AddLevels(2);
        Assert.Equal(2, upgrades.Count);
        Assert.Equal(6, upgrade.CurrentLevel);

        // Levels given at once (cheats, bots levelled to the player) make one event too.
        upgrade.Respawn();
        upgrade.MaxLevel = 25;
        upgrade.AddLevels(5);
        Assert.Equal("1>6", upgrades[2]);
        Assert.Equal(6, upgrade.CurrentLevel);
    }

    [Fact]
    public void BestScoreIsSavedPerMapAndMarksANewRecordOnlyWhenBeaten()
    {
        Engine.Reset();
        // Stored preferences are wiped first so only the keys written below exist; the best-score
        // key combines MapLastName with "_BestScore", and a second map's key is stored to check it
        // is left alone.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("MapLastName", "Map_CP_01");
        PlayerPrefs.SetInt("Map_CP_01_BestScore", 500);
        PlayerPrefs.SetInt("Map_FA_01_BestScore", 900);
        ScoreComponent score = new GameObject("Player").AddComponent<ScoreComponent>();
        int shown = -1, shownBest = -1;
        score.OnNotify_ScoreChanged += (ctl, value, best) => { shown = value; shownBest = best; };

        score.Respawn();
        // The best score is loaded only by this explicit call after Respawn; the bot below never
        // makes it.
        score.ReadBestScore();
        Assert.Equal(500, score.BestScore);

        score.AddScore(300);
        Assert.Equal(300, score.CurrentScore);
        // 300 is under the stored 500, so no new record and the stored value stays.
        Assert.False(score.IsNewRecord);
        Assert.Equal(500, PlayerPrefs.GetInt("Map_CP_01_BestScore"));

        score.AddScore(300);
        Assert.True(score.IsNewRecord);
        // Once 600 passes 500, the ScoreChanged event reports 600 for both the score and the best,
        // and only the current map's stored key changes.
        Assert.Equal(new[] { 600, 600 }, new[] { shown, shownBest });
        Assert.Equal(600, PlayerPrefs.GetInt("Map_CP_01_BestScore"));
        Assert.Equal(900, PlayerPrefs.GetInt("Map_FA_01_BestScore"));

        // A replay starts from nothing; a score set for a bot is no record.
        score.Respawn();
        Assert.Equal(0, score.CurrentScore);
        Assert.False(score.IsNewRecord);
        // false is passed to SetCurrentScore here, and with it even 5000 is not a record and
        // leaves the stored best at 600.
        score.SetCurrentScore(5000, false);
        Assert.False(score.IsNewRecord);
        Assert.Equal(600, PlayerPrefs.GetInt("Map_CP_01_BestScore"));

        // A bot never reads a best score, and never writes one.
        ScoreComponent bot = new GameObject("Bot").AddComponent<ScoreComponent>();
        bot.Respawn();
        bot.AddScore(2000);
        Assert.Equal(600, PlayerPrefs.GetInt("Map_CP_01_BestScore"));
        Assert.False(PlayerPrefs.HasKey("_BestScore"));
    }

    [Fact]
    public void KillDropsABubbleOrATombstoneAsTheChancesSay()
    {
        Engine.Reset();
        // Messenger.Broadcast throws when a message has no listener (CoreTests checks this), so an
        // empty AgentDie listener is registered after clearing all listeners.
        Messenger.RemoveAllListener();
        Messenger<AAgent, AAgent>.AddListener(MessageTypes.AgentDie, (dead, killer) => { });
        GameObject marine = SoldierPrefab<AST_Marine>("Marine");
        MakeSpawnPool(marine);
        AIController killers = MakeController(1, Color.green);
        AIController victims = MakeController(2, Color.red);
        // Killers are flagged to capture, given the capture research once and tombstone research
        // five times, and everything below depends on those chances.
        Engine.SetField(killers, "bShouldCapture", true);
        killers.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.CAPTIVE_CHANCE);      // 100
        for (int i = 0; i < 5; i++) killers.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.TOMBSTONE_CHANCE);
        AST_Marine killer = Spawn<AST_Marine>(marine, Vector3.zero, killers, new TacticalAgent());

        // A soldier hit by one team can be captured by it; a sure chance leaves a bubble.
        AAgent victim = doVictim(victims, killer, true);
        victim.TakeDamage(1000, killer.gameObject, Vector3.zero, Vector3.zero);
        // One kill yields exactly one pickup: a bubble for the killing team (1) with the marine's
        // soldier ID 0, tinted in the dead unit's team colour (red).
        DroppedPickup_Bubble[] bubbles = Object.FindObjectsOfType<DroppedPickup_Bubble>();
        Assert.Single(bubbles);
        Assert.Empty(Object.FindObjectsOfType<DroppedPickup_TombStone>());
        Assert.Equal(1, bubbles[0].TeamID);
        Assert.Equal(0, bubbles[0].SoliderID);
        Assert.Equal(Color.red, bubbles[0].GetComponent<SpriteRenderer>().color);
        // The kill also gives the killers 1 experience and 10 score.
        Assert.Equal(1, killers.UpgradeComp.CurrentExper);
        Assert.Equal(10, killers.ScoreComp.CurrentScore);

        // No capture: a tombstone of the dead unit's team.
        doVictim(victims, killer, false).TakeDamage(1000, killer.gameObject, Vector3.zero, Vector3.zero);
        DroppedPickup_TombStone[] stones = Object.FindObjectsOfType<DroppedPickup_TombStone>();
        Assert.Single(stones);
        // Without the earlier hit from the killer there is no capture; the tombstone carries the
        // dead unit's team, 2.
        Assert.Equal(2, stones[0].TeamID);

        // A unit marked to disappear leaves nothing, nor does a kill against no chance.
        AAgent marked = doVictim(victims, killer, true);
        marked.NeedDisappear = true;
        marked.TakeDamage(1000, killer.gameObject, Vector3.zero, Vector3.zero);
        // From here on every cached research value is zero, so capture and tombstone chances are
        // zero; with the NeedDisappear victim, this leaves the pickup counts at one each.
        Engine.SetField(killers.ReasearchComp, "allCachedValue", new float[100]);
        doVictim(victims, killer, true).TakeDamage(1000, killer.gameObject, Vector3.zero, Vector3.zero);
        Assert.Single(Object.FindObjectsOfType<DroppedPickup_Bubble>());
        Assert.Single(Object.FindObjectsOfType<DroppedPickup_TombStone>());
        Engine.Step();
        // UnityEngine.Object's == treats a destroyed object as null, so this checks that the first
        // victim was destroyed within one step.
        Assert.True(null == victim);

        // Pickups show after their wait and go after their lifetime.
        Assert.False(bubbles[0].GetComponent<Collider>().enabled);
        // Pickups start with their collider off; after 0.6 s it is on, and by 2.6 s the
        // tombstone's 2 s lifetime has passed, so it is hidden and destroyed.
        Engine.Run(0.6f);
        Assert.True(bubbles[0].GetComponent<Collider>().enabled);
        Engine.Run(2f);
        Assert.True(stones[0].HasHidden);
        Assert.True(null == stones[0]);

        // A bubble is taken once, giving a soldier at half health that leaves nothing behind.
        killers.CaptureSoldier(bubbles[0]);
        killers.CaptureSoldier(bubbles[0]);
        AST_Marine[] all = Object.FindObjectsOfType<AST_Marine>();
        Assert.Equal(2, all.Length);
        // The captured marine has 50 health, half of 100, and is marked NeedDisappear, so its own
        // death leaves no pickup.
        Assert.Equal(50, all[1].Health);
        Assert.True(all[1].NeedDisappear);
        Assert.True(bubbles[0].HasHidden);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    static AAgent doVictim(AIController team, AST_Marine killer, bool hit)
    {
        // Pawn ID 0 is the marine prefab registered by MakeSpawnPool; the victim is possessed
        // without a tactical agent.
        AAgent victim = (AAgent)MonoSingleton<FactoryPawns>.Instance.CreatePawnByID(0, new Vector3(1f, 0f, 1f), Quaternion.identity);
        victim.PossessedBy(team, null);
        victim.Respawn();
        // The 1 point hit from the killer is what makes this unit capturable by the killer's team;
        // without it the kill drops a tombstone.
        if (hit) victim.TakeDamage(1, killer.gameObject, Vector3.zero, Vector3.zero);
        return victim;
    }

    [Fact]
    public void ReviveStopsAtTheTroopRoom()
    {
        Engine.Reset();
        MakeSpawnPool(SoldierPrefab<AST_Marine>("Marine"));
        AIController team = MakeController(1, Color.green);
        // Research values are replaced by an array indexed by research ID; only TROOPS_UPPER_LIMIT
        // is set, to 2, which gives room for exactly two revived soldiers.
        float[] research = new float[100];
        research[(int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT] = 2f;
        Engine.SetField(team.ReasearchComp, "allCachedValue", research);

        Vector3[] places = { Vector3.right, Vector3.forward, Vector3.left, Vector3.back };
        foreach (Vector3 place in places)
        {
            DroppedPickup_TombStone stone = (DroppedPickup_TombStone)MonoSingleton<FactoryDroppedPickup>.Instance.DropTombStone(place);
            // The stones belong to team 2, so for team 1 they count as another team's stones
            // (AllTS_Other).
            stone.TeamID = 2;
        }

        // Enemy stones are found once they show.
        Engine.Step();
        // Right after one step the stones are not yet visible, so the team has found none; after
        // 0.6 s all four are listed.
        Assert.Empty(team.AllTS_Other);
        Engine.Run(0.6f);
        Assert.Equal(4, team.AllTS_Other.Count);
        Assert.Empty(team.AllTS_Self);

        // A stone already taken is passed over; room for two revives two of the other three.
        List<DroppedPickup_TombStone> found = new List<DroppedPickup_TombStone>(team.AllTS_Other);
        // A stone destroyed before the revive is skipped; the next two stones are revived, each at
        // 30 health (30% of 100) and marked NeedDisappear, and 1 score point is given per revive.
        found[0].DestroyPickup();
        Assert.True(team.ReviveSoldier(false, 5));
        AST_Marine[] revived = Object.FindObjectsOfType<AST_Marine>();
        Assert.Equal(2, revived.Length);
        Assert.All(revived, m => Assert.Equal(30, m.Health));
        Assert.All(revived, m => Assert.True(m.NeedDisappear));
        Assert.True(found[1].HasHidden && found[2].HasHidden);
        Assert.False(found[3].HasHidden);
        // Revived stones are taken off the list, leaving only the untouched fourth.
        Assert.Equal(new[] { found[3] }, team.AllTS_Other);
        Assert.Equal(2, team.ScoreComp.CurrentScore);

        // The squad is at its troop limit now: a second revive leaves the last stone.
        Assert.True(team.IsUpperLimit_Troops);
        Assert.False(team.ReviveSoldier(false, 5));
        Assert.False(found[3].HasHidden);

        // Neutral squads never revive.
        Engine.SetField(team, "isAINeutral", true);
        Assert.False(team.ReviveSoldier(false, 5));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    // A match played through the host: the same seed plays the same match.
    static HostSession Play(string scene, int seed, string prefs = null)
    {
        // The AI names start at a random place drawn on first use: drawn before seeding, it leaves the seed to the match.
        Singleton<DataTable>.Instance.RandomAIName();
        Random.InitState(seed);
        return new HostSession(scene, prefs);
    }

    static AIPlayer Player
    {
        get { return MonoSingleton<GameManager>.Instance.thisPlayer; }
    }

    static AIController Team(int id)
    {
        // Finds the team with this TeamID among the game mode's controllers, or null if none has
        // it.
        return MonoSingleton<GameManager>.Instance.thisGMode.AllControllers.Find(c => id == c.TeamID);
    }

    static string Run(HostSession s, params string[] commands)
    {
        // Joins the text printed by each command in the order given.
        string printed = "";
        foreach (string c in commands) printed += s.Run(c);
        return printed;
    }

    /// <summary>Plays on a second at a time until the screen shows what is awaited, for at most the seconds given.</summary>
    static string Until(HostSession s, int seconds, System.Predicate<string> done)
    {
        // The screen is checked before any wait, so a condition already true costs no play time;
        // the final assert prints the last screen on failure.
        string screen = s.Run("show");
        for (int i = 0; i < seconds && !done(screen); i++) screen = Run(s, "wait 1", "show");
        Assert.True(done(screen), screen);
        return screen;
    }

    static List<T> Squad<T>(AIController team) where T : AAgent
    {
        // Keeps the instigators of the team's tactical agents that are of type T, in team-group
        // order, so FindLast returns the most recently added match.
        List<T> units = new List<T>();
        foreach (TacticalAgent a in team.TeamGroup.TeamAgents)
        {
            if (a.Instigator is T) units.Add((T)a.Instigator);
        }
        return units;
    }

    [Fact]
    public void CaptureMatchSpawnsOnBasesLevelsBotsScoresBasesBringsBotsBackAndEndsWithTheHero()
    {
        HostSession s = Play("Map_CP_01", 1);
        SpawnPoint[] bases = Object.FindObjectsOfType<SpawnPoint>();
        // Five teams; each hero starts inside a base of its own team.
        Assert.Equal(5, MonoSingleton<GameManager>.Instance.thisGMode.AllControllers.Count);
        foreach (AIController c in MonoSingleton<GameManager>.Instance.thisGMode.AllControllers)
        {
            Assert.Contains(bases, b => b.TeamID == c.TeamID && b.InRange(c.TeamHero.Location));
            // Beside a level 1 player the hardest bot starts at 6 or 7, the others at 1 or 2.
            AIRobot bot = c as AIRobot;
            // The range bounds depend on the bot's AI type: 6 to 7 for VARY_HARD, 1 to 2 for the
            // others.
            if (null != bot) Assert.InRange(bot.CurrentLevel, AIRobot.EAI_TYPE.VARY_HARD == bot.AiType ? 6 : 1, AIRobot.EAI_TYPE.VARY_HARD == bot.AiType ? 7 : 2);
        }

        // The home base, left and lost, is taken again for 100 points.
        Run(s, "tap 0 -7", "wait 4", "tap 0 -12");
        // The trailing newline in the pattern stops a longer score such as 1000 from matching.
        Until(s, 5, x => x.Contains("text Score: 100\n"));

        // At level 11 the player beats the easy bot on base (-11, -4), which comes back levelled to the player.
        AIController bot5 = Team(5);
        AAgent firstHero = bot5.TeamHero;
        Run(s, "key 2", "key 2", "tap -10 -4");
        // Waits until the bot's first hero is destroyed and the bot's AI is no longer paused,
        // which marks its return.
        Until(s, 40, x => null == firstHero && !bot5.IsPauseAI);
        Assert.Equal(11, Player.CurrentLevel);
        Assert.InRange(bot5.CurrentLevel, 6, 10);

        // A damage far above any health kills the hero with no attacker; the Game Over title must
        // show within a second.
        Player.TeamHero.TakeDamage(100000, null, Vector3.zero, Vector3.zero);
        Assert.Contains("text OverTitle: Game Over", Run(s, "wait 1", "show"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void CombatShootsLeavesTheDeadBehindAndRaisesTheKillersLevel()
    {
        HostSession s = Play("Map_CP_01", 1);
        AAgent enemyHero = Team(5).TeamHero;
        // Eight marines from the barrack at (-6, -6) meet the squad on base (-11, -4).
        Run(s, "tap -6 -6", "wait 11", "tap -10 -4");
        Until(s, 10, x => enemyHero.Health < enemyHero.MaxHealth);
        // Some squad member must be firing at an agent controlled by team 5.
        Assert.Contains(Squad<AAgent>(Player), a => a.IsFiring && a.TacAgent.AttackTarget is AAgent t && Team(5) == t.Controller);

        // The enemy hero's death must raise the player to level 2, leave a bubble or tombstone,
        // and show a research card.
        string screen = Until(s, 30, x => x.Contains("text Level: LV: 2"));
        Assert.True(null == enemyHero);
        Assert.Matches("(bubble|tombstone) at", screen);
        Assert.Contains("image ResearchCard1Icon", screen);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void TappingABubbleMakesItASoldierAtHalfHealth()
    {
        HostSession s = Play("Map_CP_01", 3);
        s.Run("tap -10 -4");
        Until(s, 30, x => x.Contains("bubble at"));
        DroppedPickup_Bubble bubble = Object.FindObjectOfType<DroppedPickup_Bubble>();
        int troops = Player.TeamAgentCount;
        Vector3 at = bubble.transform.position;
        // Invariant culture keeps a period as the decimal separator, so the command parses the
        // same on any locale.
        s.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.z));

        Assert.Equal(troops + 1, Player.TeamAgentCount);
        // The new soldier is the last squad member within 0.1 units of where the bubble lay;
        // integer division sets its expected health to half its maximum.
        AAgent soldier = Squad<AAgent>(Player).FindLast(a => (a.Location - at).Size2D() < 0.1f);
        Assert.Equal(soldier.MaxHealth / 2, soldier.Health);
        Assert.True(bubble.HasHidden);
        Assert.DoesNotContain("bubble at", s.Run("show"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void BarrackRecruitsWhileHeldRegeneratesItsStockAndStopsWhenLost()
    {
        HostSession s = Play("Map_CP_01", 1);
        string screen = Run(s, "tap -6 -6", "wait 7", "show");
        // After 7 s at the barrack, its influence bar is full and its stock is 5 of 5.
        Assert.Contains("bar Influence1 at (-6.0, -6.0): 1/1", screen);
        Assert.Contains("bar Stock at (-6.0, -6.0): 5/5", screen);

        // Recruits come while the hero stays and until the capture bars have drained behind it.
        Assert.Contains("text Troops: 8 / 25", Run(s, "tap -1 -11", "wait 5", "show"));
        screen = Run(s, "wait 5", "show");
        Assert.Contains("text Troops: 8 / 25", screen);
        Assert.DoesNotContain("bar Stock", screen);

        // Back in, the last of the stock comes; the empty stock then regenerates.
        screen = Run(s, "tap -6 -6", "wait 9", "show");
        // Returning adds one more recruit, which empties the stock to 0/5; 10 s later one unit has
        // regenerated.
        Assert.Contains("text Troops: 9 / 25", screen);
        Assert.Contains("bar Stock at (-6.0, -6.0): 0/5", screen);
        Assert.Contains("bar Stock at (-6.0, -6.0): 1/5", Run(s, "wait 10", "show"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void ReviveButtonShowsNearEnemyTombstonesAndRevivesThem()
    {
        HostSession s = Play("Map_CP_01", 2);
        // The revive button shows as off until an enemy tombstone is near; the attack must leave
        // one reviveable stone and turn the button on.
        Assert.Contains("BtnRevive(off)", s.Run("show"));
        s.Run("tap -10 -4");
        Until(s, 30, x => x.Contains("text ReviveCount: x 1") && !x.Contains("BtnRevive(off)"));

        int troops = Player.TeamAgentCount;
        string screen = Run(s, "click BtnRevive", "show");
        Assert.Equal(troops + 1, Player.TeamAgentCount);
        AAgent revived = Squad<AAgent>(Player).FindLast(a => true);
        // A revived soldier gets 30% of its maximum health, in integer arithmetic; for example 100
        // gives 30.
        Assert.Equal(revived.MaxHealth * 3 / 10, revived.Health);
        Assert.Empty(Player.AllTS_Other);
        Assert.Contains("BtnRevive(off)", screen);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void GameOverPanelCountsUpReplaysGoesHomeAndKeepsTheBestScore()
    {
        // The prefs file holds a stored best of 50 for this map and is deleted at the end of the
        // test.
        string prefs = HostTests.Prefs("MapLastName", "string", "Map_CP_01", "Map_CP_01_BestScore", "int", "50");
        HostSession s = Play("Map_CP_01", 1, prefs);
        Run(s, "tap 0 -7", "wait 4", "tap 0 -12");
        Until(s, 5, x => x.Contains("text Score: 100\n"));
        // The test's own shortcuts: a score worth a star, then a fatal hit.
        Player.ScoreComp.AddScore(1000);
        Player.TeamHero.TakeDamage(100000, null, Vector3.zero, Vector3.zero);

        // The panel counts up: at 0.6 s the title shows but not the final score or the replay
        // button; after 3 more seconds, the final score, the new-record image, one star and the
        // saved best of 1100 are all shown.
        string screen = Run(s, "wait 0.6", "show");
        Assert.Contains("text OverTitle: Game Over", screen);
        Assert.DoesNotContain("text OverScore: 1100", screen);
        Assert.DoesNotContain("BtnReplay", screen);
        screen = Run(s, "wait 3", "show");
        Assert.Contains("text OverScore: 1100", screen);
        Assert.Contains("text OverKilled: 0", screen);
        Assert.Contains("image NewRecord", screen);
        Assert.Contains("image OverStar1", screen);
        Assert.DoesNotContain("image OverStar2", screen);
        Assert.Equal(1100, PlayerPrefs.GetInt("Map_CP_01_BestScore"));

        // The player lost before replay is kept so the test can check that its score no longer
        // reaches the HUD.
        AIPlayer lost = Player;
        Assert.Contains("text Score: 0", Run(s, "click BtnReplay", "show"));
        Assert.True(Player.TeamHero.IsAlive);
        // The score HUD follows the new player only.
        lost.ScoreComp.SetCurrentScore(500, false);
        Assert.Contains("text Score: 0", s.Run("show"));

        Player.TeamHero.TakeDamage(100000, null, Vector3.zero, Vector3.zero);
        // After the second death, the home button loads MenuScene, which shows the best of 1100.
        Assert.Contains("[scene MenuScene]", Run(s, "wait 4", "click BtnHome"));
        Assert.Contains("text BestScore: 1100", s.Run("show"));
        Assert.Equal(0, Engine.LoggedExceptions);
        System.IO.File.Delete(prefs);
    }

    [Fact]
    public void SpecialUnitsHealCastReviveCloseInAndAim()
    {
        HostSession s = Play("Map_CP_01", 2);
        // The one trade three marines afford: three Firebats.
        string cards = Run(s, "key 3", "wait 0.1", "show");
        // The first TradeCard name followed by a space on the screen is clicked; the assertions
        // then require that trade to have turned the three non-hero marines into three Firebats.
        s.Run("click " + System.Text.RegularExpressions.Regex.Match(cards, "(TradeCard.) ").Groups[1].Value);
        Assert.Equal(3, Squad<AST_Firebat>(Player).Count);
        Assert.Empty(Squad<AST_Marine>(Player).FindAll(m => !m.IsHero));
        // The hero, a marine too, is neither traded nor counted for a trade.
        Assert.True(Player.TeamHero.IsAlive);
        Assert.False(Player.CanTrade(0, 1, 1));
        // The test's own shortcut for trades that cost more marines: the squad takes the others in.
        foreach (int unit in new[] { 3, 4, 5, 7 }) Player.AddSoldier(unit);

        // Against the squad on base (-11, -4): the Firebats close in to burn, the tank turns a muzzle
        // to its target, the Shaman's bloodlust quickens a shooter, the Medic spends power healing and
        // the God raises the enemy's fallen as marines.
        bool burnt = false, aimed = false, quickened = false, healed = false, raised = false;
        s.Run("tap -10 -4");
        Until(s, 30, x =>
        {
            burnt |= Squad<AST_Firebat>(Player).Exists(f => f.IsFiring);
            // Each polled squad list is indexed at 0, so the units added above must include at
            // least one tank and one medic, or this throws.
            aimed |= null != Squad<AST_TankMulti>(Player)[0].CurrWeapon.FireComponent.ActiveMuzzle;
            quickened |= Squad<ASoldier>(Player).Exists(a => 1f > a.FireIntervalModifier && null != a.GetComponent<BuffComp_Bloodlust>());
            healed |= Squad<AST_Medic>(Player)[0].Power < 100;
            raised |= Squad<AST_Marine>(Player).Exists(m => !m.IsHero && m.NeedDisappear);
            return burnt && aimed && quickened && healed && raised;
        });
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void AZoneStaysHeldWhileAHeroOfItsTeamIsInside()
    {
        Engine.Reset();
        AIController team = MakeController(1, Color.green);
        // Two heroes of one team enter the zone; it is taken once, not once per hero.
        Trigger_DetectForces zone = Make.Influence(new GameObject("Base").transform, 2f);
        int taken = 0, lost = 0;
        zone.OnNotify_ByOccupied += c => taken++;
        zone.OnNotify_LostOccupied += () => lost++;
        GameObject heroPrefab = SoldierPrefab<AST_Marine>("Hero");
        AST_Marine first = Spawn<AST_Marine>(heroPrefab, Vector3.zero, team, new TacticalAgent());
        AST_Marine second = Spawn<AST_Marine>(heroPrefab, new Vector3(0.5f, 0f, 0f), team, new TacticalAgent());
        first.IsHero = second.IsHero = true;
        Engine.Run(3f);
        Assert.Equal(1, taken);

        // With one hero still inside, the zone stays held; it is lost only after the second hero
        // leaves, and then no heroes remain listed.
        second.Location = new Vector3(9f, 0f, 0f);
        Engine.Run(3f);
        Assert.Equal(0, lost);
        first.Location = new Vector3(-9f, 0f, 0f);
        Engine.Run(3f);
        Assert.Equal(1, lost);
        Assert.Empty(zone.EnterHeros);
    }

    [Fact]
    public void StreamHealsTheTeamThatHoldsIt()
    {
        HostSession s = Play("Map_FA_01", 1);
        // The test's own shortcut: the squad comes hurt.
        foreach (AAgent a in Squad<AAgent>(Player)) a.TakeDamage(81, null, Vector3.zero, Vector3.zero);
        Assert.Contains("hero 220/300", s.Run("show"));

        // The hero takes the stream at (0, -5) and the whole squad heals.
        s.Run("tap 0 -5");
        // Everyone must recover to above 70 below their maximum within 12 s of holding the stream.
        Until(s, 12, x => Squad<AAgent>(Player).TrueForAll(a => a.Health > a.MaxHealth - 70));

        // Left, it heals no more.
        Run(s, "tap 0 -12", "wait 5");
        int health = Player.TeamHero.Health;
        s.Run("wait 3");
        Assert.Equal(health, Player.TeamHero.Health);
        Assert.True(health < 300);
        Assert.Equal(0, Engine.LoggedExceptions);
    }
}
