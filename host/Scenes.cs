// The scenes, one builder a name the scripts load: what Unity's scene files would hold.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Make;

/// <summary>
/// Each builder creates its scene's objects at the root through the Make helpers. Register must run
/// before any of these names is loaded; HostSession does it once, on its first construction.
/// </summary>
public static class Scenes
{
    /// <summary>The maps the menu steps through.</summary>
    public static readonly string[] MenuMaps = { "Map_CP_01", "Map_FA_01", "Map_TD_01" };

    /// <summary>
    /// Maps each scene name the scripts load to its builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Loader", () =>
        {
            // The loader scene holds only these two script objects.
            Add<LoaderScript>("Loader");
            Add<UmengManager>("UmengManager");
        });
        Engine.RegisterScene("SwitchScene", () => Add<SwitchScript>("Switch"));
        Engine.RegisterScene("MenuScene", menu);
        Engine.RegisterScene("Map_TU_00", tutorial);
        Engine.RegisterScene("Map_CP_01", capture);
        Engine.RegisterScene("Map_FA_01", freeForAll);
        Engine.RegisterScene("Map_TD_01", towerDefence);
    }

    /// <summary>
    /// Each button gets the panel's handler as its listener and is also stored in a panel field, so
    /// "click BtnRight" calls doBtnRight. InputName is created but stored in no field.
    /// </summary>
    static void menu()
    {
        UIPanel_Start p = Add<UIPanel_Start>("StartPanel");
        Transform t = p.transform;
        Add<InputField>("InputName", t);
        Set(p, "BtnPlay", Button(t, "BtnPlay", p.doBtnMapPlay));
        Set(p, "BtnLeft", Button(t, "BtnLeft", p.doBtnLeft));
        Set(p, "BtnRight", Button(t, "BtnRight", p.doBtnRight));
        Set(p, "ImgMap", Image(t, "ImgMap"));
        Set(p, "BestScore", Text(t, "BestScore"));
        Set(p, "BestScoreCP", Text(t, "BestScoreCP", "Best score"));
        // Three images, Star1 to Star3, all drawn with the "Star" art.
        Set(p, "BestStars", stars(t, "Star"));
        // One element per menu map, with the sprite loaded under the map's own name. The tutorial
        // map is not among them.
        UIPanel_Start.TMapElems[] maps = new UIPanel_Start.TMapElems[MenuMaps.Length];
        for (int i = 0; i < maps.Length; i++)
        {
            maps[i] = new UIPanel_Start.TMapElems { MapName = MenuMaps[i], MapSprite = Art(MenuMaps[i]) };
        }
        Set(p, "MapElems", maps);
    }

    static Image[] stars(Transform parent, string name)
    {
        return new[] { Image(parent, name + "1", "Star"), Image(parent, name + "2", "Star"), Image(parent, name + "3", "Star") };
    }

    static void tutorial()
    {
        GameMode_Tutorial mode = map<GameMode_Tutorial>(out GameHUD hud);
        // The tutorial has a single spawn, for team 1 at the origin.
        List<SpawnPoint> spawns = new List<SpawnPoint> { spawn<SpawnPoint>(0f, 0f, 1) };
        string[] hints =
        {
            "Tap the ground ahead (0, 5) to move your squad there.",
            "Walk into the barrack (6, 8) to recruit soldiers.",
            "Drag a shape on the ground to change formation, then go to (12, 8).",
            "Beat the neutral squad near (12, 15); tap its bubbles to capture soldiers.",
            "Last step: walk to the flag at (0, 16).",
        };
        // zones[i] belongs to hints[i]; each pair gives a zone's x and z.
        Vector2[] zones = { new Vector2(0f, 5f), new Vector2(6f, 8f), new Vector2(12f, 8f), new Vector2(12f, 13f), new Vector2(0f, 16f) };
        GameObject[] tips = new GameObject[hints.Length];
        for (int i = 0; i < tips.Length; i++)
        {
            tips[i] = Text(hud.transform, "Tuto_0" + i, hints[i]).gameObject;
            // Only the first tip starts active.
            if (0 < i) tips[i].SetActive(false);
        }
        Set(mode, "Tuto_00", tips[0]);
        for (int i = 0; i < zones.Length; i++)
        {
            // The zone object is placed at the root, with the Vector2's y used as z.
            Trigger_Tutorial zone = Add<Trigger_Tutorial>("Zone" + i, null, zones[i].x, zones[i].y);
            BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(3f, 2f, 3f);
            box.isTrigger = true;
            Set(zone, "GT", mode);
            Set(zone, "Tuto_GO", tips[i]);
            // Each zone holds its own tip and the next one; the last zone's next tip is null.
            Set(zone, "Tuto_NextGO", i + 1 < tips.Length ? tips[i + 1] : null);
            Set(zone, "Tuto_Step", i);
        }
        // The neutral squad starts at (12, 15) and patrols to (15, 0, 15), with between two and
        // two marines.
        neutral(12f, 15f, 2, 2, new Vector3(15f, 0f, 15f));
        // A 30-wide area, 8 trees and one barrack at (6, 8), where the second hint points.
        world(30f, 8, spawns, new Vector2(6f, 8f));
    }

    static void capture()
    {
        map<GameMode_Capture>(out _);
        List<SpawnPoint> spawns = new List<SpawnPoint>();
        // Five bases around the centre for teams 1 to 5. Each gets a base sprite, a flag sprite
        // and a 2-radius influence zone.
        Vector2[] bases = { new Vector2(0f, -12f), new Vector2(11f, -4f), new Vector2(7f, 10f), new Vector2(-7f, 10f), new Vector2(-11f, -4f) };
        for (int i = 0; i < bases.Length; i++)
        {
            SpawnPoint_Capture sp = spawn<SpawnPoint_Capture>(bases[i].x, bases[i].y, i + 1);
            Set(sp, "Base", Sprite(sp.transform, "Base"));
            Set(sp, "TeamFlags", Sprite(sp.transform, "BaseFlag"));
            Set(sp, "Influence", Influence(sp.transform, 2f));
            spawns.Add(sp);
        }
        world(36f, 24, spawns, new Vector2(0f, 0f), new Vector2(6f, -6f), new Vector2(-6f, -6f), new Vector2(0f, 7f));
    }

    static void freeForAll()
    {
        map<GameMode_FreeAll>(out _);
        List<SpawnPoint> spawns = new List<SpawnPoint>();
        // The same five start points as the capture map, as plain spawn points.
        Vector2[] starts = { new Vector2(0f, -12f), new Vector2(11f, -4f), new Vector2(7f, 10f), new Vector2(-7f, 10f), new Vector2(-11f, -4f) };
        for (int i = 0; i < starts.Length; i++) spawns.Add(spawn<SpawnPoint>(starts[i].x, starts[i].y, i + 1));
        // Two neutral squads mirrored across x = 0, each of two to four marines.
        neutral(6f, 2f, 2, 4, new Vector3(9f, 0f, 5f), new Vector3(4f, 0f, 6f));
        neutral(-6f, 2f, 2, 4, new Vector3(-9f, 0f, 5f), new Vector3(-4f, 0f, 6f));
        // The stream sits at (0, -5) with particles and its own 2-radius influence zone.
        AStream stream = Add<AStream>("Stream", null, 0f, -5f);
        Set(stream, "theParticleSystem", Add<ParticleSystem>("Particles", stream.transform));
        Set(stream, "Influence", Influence(stream.transform, 2f));
        world(36f, 24, spawns, new Vector2(0f, 4f), new Vector2(8f, -7f), new Vector2(-8f, -7f));
    }

    static void towerDefence()
    {
        map<GameMode_TD>(out _);
        // The primary spawn is team 1 at the centre. Four team-0 gates sit 15 out on each axis,
        // and all four are named "Spawn0".
        List<SpawnPoint> spawns = new List<SpawnPoint> { spawn<SpawnPoint>(0f, 0f, 1, true) };
        Vector2[] gates = { new Vector2(-15f, 0f), new Vector2(15f, 0f), new Vector2(0f, 15f), new Vector2(0f, -15f) };
        foreach (Vector2 g in gates) spawns.Add(spawn<SpawnPoint>(g.x, g.y, 0));
        world(36f, 16, spawns, new Vector2(4f, 4f), new Vector2(-4f, -4f));
    }

    /// <summary>
    /// The object is named "Spawn" plus the team number, and every spawn gets radius 2.
    /// </summary>
    static T spawn<T>(float x, float z, int team, bool primary = false) where T : SpawnPoint
    {
        T sp = Add<T>("Spawn" + team, null, x, z);
        Set(sp, "teamID", team);
        Set(sp, "isPrimary", primary);
        Set(sp, "radius", 2f);
        return sp;
    }

    /// <summary>A neutral squad of min..max marines patrolling from (x, z) through the points.</summary>
    static void neutral(float x, float z, int min, int max, params Vector3[] patrol)
    {
        // Reuses the team controller with AINeutral, hero ID -1 and no starting units, then turns
        // capture off.
        GameObject go = Prefabs.Controller("Neutral", typeof(AINeutral), true, -1);
        go.transform.position = new Vector3(x, 0f, z);
        AINeutral n = go.GetComponent<AINeutral>();
        Set(n, "isAINeutral", true);
        Set(n, "bShouldCapture", false);
        // The count range is stored as (min, max + 1, 0), so two to four becomes (2, 5, 0).
        Set(n, "AllMaxMins", new[] { new Vector3(min, max + 1, 0f) });
        Set(n, "AllFmts", new[] { EFORMATION.NORMAL, EFORMATION.SQUARE });
        // The patrol path starts at the squad's own position, followed by the given points.
        List<Vector3> path = new List<Vector3> { go.transform.position };
        path.AddRange(patrol);
        Set(n, "PatrolPaths", path.ToArray());
    }

    /// <summary>Barracks built at their markers, then trees scattered over the area off spawn points and barracks.</summary>
    static void world(float area, int trees, List<SpawnPoint> spawns, params Vector2[] barracks)
    {
        BarrackClusterBuilder bb = Add<BarrackClusterBuilder>("Barracks");
        Transform marks = Obj("BarrackMarks").transform;
        // One marker per barrack position, all under one parent that serves as the builder's only
        // element.
        foreach (Vector2 p in barracks) Add<Waypos_Barrack>("BarrackMark", marks, p.x, p.y);
        Set(bb, "PrefabObjs", new[] { Prefabs.Barrack });
        Set(bb, "Elems", new[] { new BarrackClusterBuilder.TBarrackElems { RndTrans = marks, SpawnRadius = 0f } });
        TreeClusterBuilder tb = Add<TreeClusterBuilder>("Trees");
        Transform land = Obj("WorldArea").transform;
        // The world area is scaled area × 1 × area, for example 36 × 1 × 36 on the capture map.
        land.localScale = new Vector3(area, 1f, area);
        Set(tb, "PrefabObjects", new[] { Prefabs.Tree });
        Set(tb, "WorldAreas", new List<Transform> { land });
        // Trees are kept off the barrack builder's set and off the spawn points.
        Set(tb, "IgnoreSetGOs", new List<Transform> { bb.transform });
        Set(tb, "IgnorePointGOs", spawns);
        Set(tb, "TotalSpawnedUnits", trees);
        Set(tb, "SpawnSpan", 2f);
        Set(tb, "SpawnRadius", 0.5f);
    }

    /// <summary>What every map holds: camera, floor and touch, the game manager with its mode, cheats and the HUD.</summary>
    static T map<T>(out GameHUD hud) where T : GameMode
    {
        Camera cam = Add<Camera>("Main Camera");
        // The camera sits 10 above the origin and carries a follow script plus a Grayscale effect
        // built switched off.
        cam.transform.position = new Vector3(0f, 10f, 0f);
        cam.gameObject.AddComponent<SmoothFollow2D>();
        Off(cam.gameObject.AddComponent<Grayscale>());
        BoxCollider floor = Add<BoxCollider>("Floor");
        // The 60×0.1×60 floor box is the touch handler's floor object.
        floor.size = new Vector3(60f, 0.1f, 60f);
        Gesture_Touch touch = Add<Gesture_Touch>("GestureTouch");
        Set(touch, "FloorObject", floor.gameObject);
        Set(touch, "gestureLineRenderer", touch.gameObject.AddComponent<LineRenderer>());
        HUDIndicator ind = Add<HUDIndicator>("Indicator");
        // The indicator has a ring and an arrow. The ring fades through an alpha tween, and the
        // arrow drops from (0, 1, 0) through a position tween; both tweens start switched off.
        SpriteRenderer ring = Sprite(ind.transform, "Ring"), arrow = Sprite(ind.transform, "Arrow");
        Set(ind, "tsrs", new[] { ring, arrow });
        Set(ind, "twas", new[] { Off(ring.gameObject.AddComponent<TweenAlpha>()) });
        TweenPosition drop = Off(arrow.gameObject.AddComponent<TweenPosition>());
        drop.from = new Vector3(0f, 1f, 0f);
        Set(ind, "twps", new[] { drop });
        Set(touch, "hudIndicator", ind);

        // One object carries the GameManager, the mode and the LevelLoader. The LevelLoader
        // receives the SpawnPool prefab.
        GameObject gm = Obj("GameManager");
        gm.AddComponent<GameManager>();
        T mode = gm.AddComponent<T>();
        Set(mode, "PrefabPlayer", Prefabs.Player);
        Set(mode, "PrefabOther", Prefabs.Bot);
        Set(mode, "AllPawnContainer", Obj("Pawns"));
        Set(gm.AddComponent<LevelLoader>(), "spawnPoolPrefab", Prefabs.SpawnPool);
        Add<CheatManager>("CheatManager");
        hud = buildHud();
        return mode;
    }

    static GameHUD buildHud()
    {
        GameHUD g = Add<GameHUD>("HUD");
        Transform t = g.transform;
        // The HUD object serves as its own UI layer.
        g.UILayer = g.gameObject;
        g.hudScoreRegion = Add<HUDScoreRegion>("ScoreRegion", t);
        Set(g.hudScoreRegion, "scoreText", Text(g.hudScoreRegion.transform, "Score"));
        g.hudScoreBoard = Add<HUDScoreBoard>("ScoreBoard", t);
        foreach (string f in new[] { "rankText", "nameText", "scoreText", "rankSelf", "nameSelf", "scoreSelf" })
        {
            Set(g.hudScoreBoard, f, Text(g.hudScoreBoard.transform, "Board_" + f));
        }
        g.hudLevelRegion = Add<HUDLevelRegions>("LevelRegion", t);
        Transform lv = g.hudLevelRegion.transform;
        Set(g.hudLevelRegion, "exprBar", Bar(lv, "ExprBar"));
        Set(g.hudLevelRegion, "lvlText", Text(lv, "Level"));
        Set(g.hudLevelRegion, "limitText", Text(lv, "Troops"));

        g.hudTradeRegions = Add<HUDTradeRegions>("TradeRegion", t);
        g.hudTradeRegions.hudList = new HUDTradeRegions.HUDUpgrade[3];
        g.hudResearchRegions = Add<HUDResearchRegions>("ResearchRegion", t);
        g.hudResearchRegions.hudList = new HUDResearchRegions.HUDUpgrade[3];
        // Three trade cards and three research cards, named TradeCard1 to TradeCard3 and
        // ResearchCard1 to ResearchCard3.
        for (int i = 0; i < 3; i++)
        {
            g.hudTradeRegions.hudList[i] = Card<HUDTradeRegions.HUDUpgrade>(g.hudTradeRegions.transform, "TradeCard" + (i + 1));
            g.hudResearchRegions.hudList[i] = Card<HUDResearchRegions.HUDUpgrade>(g.hudResearchRegions.transform, "ResearchCard" + (i + 1));
        }

        HUDFormationRegions fr = g.hudFormationRegion = Add<HUDFormationRegions>("FormationRegion", t);
        EFORMATION[] fmts = { EFORMATION.NORMAL, EFORMATION.V, EFORMATION.SQUARE, EFORMATION.CIRCLE };
        for (int i = 0; i < fmts.Length; i++)
        {
            // Buttons are named from the formation's enum name, for example "FmtSQUARE", which is
            // the name a click command uses.
            Button b = Button(fr.transform, "Fmt" + fmts[i]);
            GameObject go = b.gameObject;
            // go is declared inside the loop, so each listener passes its own button's object.
            b.onClick.AddListener(() => fr.OnClicked(go));
            fr.hudList[i] = new HUDFormationRegions.HUDFormation
            {
                GO = go, Fmt = fmts[i], Bg = go.AddComponent<Image>(),
                Icon = Image(b.transform, go.name + "Icon", "Fmt" + fmts[i]), Icon2 = Image(b.transform, go.name + "Selected", "Selected"),
            };
        }

        HUDSoldierMadeRegions made = g.hudSoldierMadeRegion = Add<HUDSoldierMadeRegions>("ReviveRegion", t);
        Button revive = Button(made.transform, "BtnRevive");
        // The revive button reports its own object to the region, and its scale tween starts
        // switched off.
        revive.onClick.AddListener(() => made.OnClicked(revive.gameObject));
        Set(made, "MadeSoldier", revive);
        Set(made, "MadeCount", Text(revive.transform, "ReviveCount"));
        Set(made, "MadeScale", Off(revive.gameObject.AddComponent<TweenScale>()));

        HUDPanel_OverGame over = g.hudPanelOverGame = Add<HUDPanel_OverGame>("OverPanel", t);
        Transform o = over.transform;
        Set(over, "txtTitle", Text(o, "OverTitle", "Game Over"));
        Set(over, "BtnReplay", Button(o, "BtnReplay", over.OnBtnReplay));
        Set(over, "BtnHome", Button(o, "BtnHome", over.OnBtnHome));
        // The rating button is wired to the panel but stored in no field.
        Button(o, "BtnRating", over.OnBtnRating);
        Set(over, "txtCurrScore", Text(o, "OverScore"));
        Set(over, "txtKilled", Text(o, "OverKilled"));
        Set(over, "imgNewRecord", Image(o, "NewRecord", "NewRecord"));
        Set(over, "imgStars", stars(o, "OverStar"));
        // The panel starts inactive. FindObjectsOfType skips inactive objects, so show and click
        // see the panel's buttons only once it is activated.
        over.gameObject.SetActive(false);

        HUDPanel_VictoryGame win = g.hudPanelVictoryGame = Add<HUDPanel_VictoryGame>("VictoryPanel", t);
        Set(win, "txtTitle", Text(win.transform, "VictoryTitle", "Victory"));
        Set(win, "BtnContinue", Button(win.transform, "BtnContinue", win.OnBtnContinue));
        Set(win, "imgStars", stars(win.transform, "VictoryStar"));
        // The victory panel also starts inactive, with its continue button hidden from show and
        // click until then.
        win.gameObject.SetActive(false);
        return g;
    }
}
