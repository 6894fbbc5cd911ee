// The prefabs the scenes reference: player, bot, hero, the nine soldiers, pickups, tree, barrack and
// the SpawnPool that carries the factories. Built once; scenes instantiate them.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Make;

/// <summary>
/// The static constructor builds every prefab on first use of this class. Player, Bot, SpawnPool,
/// Barrack and Tree are the ones scenes reach directly; the soldiers, hero, pickups and spare
/// weapons reach play only through the SpawnPool's factories.
/// </summary>
public static class Prefabs
{
    public static readonly GameObject Player, Bot, SpawnPool, Barrack, Tree;
    /// <summary>
    /// Filled with one spare weapon per shooter as unit runs. The SpawnPool builder copies it after
    /// all nine soldiers and the hero exist, so it holds seven weapons: six soldiers plus the hero.
    /// </summary>
    static readonly List<GameObject> weapons = new List<GameObject>();

    static Prefabs()
    {
        // Hero ID 0, then unit IDs that index the pawn array. The player starts with four Marines
        // (ID 0) and the bot with three, and only the bot is flagged as AI.
        Player = Prefab(() => Controller("Player", typeof(AIPlayer), false, 0, 0, 0, 0));
        Bot = Prefab(() => Controller("Bot", typeof(AIRobot), true, 0, 0, 0));
        // Unit IDs are the PawnPrefabs indexes; ratings feed the trade rating table.
        GameObject[] pawns =
        {
            unit("Marine", typeof(AST_Marine), 1, 100, 1, true, "Rifle", 3f, 10, 1f, 8),
            unit("Firebat", typeof(AST_Firebat), 2, 150, 2, true, "Flamer", 1.5f, 15, 0.5f, 8),
            unit("Machine", typeof(AST_Machine), 3, 200, 3, false, "MachineGun", 3.5f, 20, 1f, 8),
            unit("Medic", typeof(AST_Medic), 4, 100, 2, true),
            unit("God", typeof(AST_God), 4, 150, 4, true),
            unit("Shaman", typeof(AST_Shaman), 4, 120, 3, true),
            unit("TankRocket", typeof(AST_TankRocket), 4, 400, 6, false, "Rockets", 5f, 40, 2f, 8),
            unit("TankMulti", typeof(AST_TankMulti), 4, 350, 5, false, "Cannon", 4f, 25, 1f, 4),
            unit("MultiTank", typeof(AST_MultiTank), 4, 300, 4, false, "Gatling", 3.5f, 15, 0.5f, 1),
        };
        // Index 7 is TankMulti, the only unit made single-shot.
        Set(pawns[7].GetComponent<AST_TankMulti>(), "isSingleShot", true);
        // The hero is built like a Marine with 300 health, plus a team-name text and its own
        // health bar. Its Rifle spare also goes into weapons.
        GameObject hero = Prefab(() =>
        {
            GameObject go = unit("HeroMarine", typeof(AST_Hero_Marine), 1, 300, 1, true, "Rifle", 3f, 10, 1f, 8);
            Set(go.AddComponent<TeamInfoComponent>(), "TeamName", Text(go.transform, "TeamName"));
            HUDHealthBar bar = Add<HUDHealthBar>("HealthBar", go.transform);
            Set(bar, "NeedTrans", false);
            Bar(bar.transform, "Health");
            Set(go.GetComponent<AAgent>(), "healthBar", bar);
            return go;
        });
        GameObject bubble = pickup<DroppedPickup_Bubble>("Bubble");
        // Each bubble element has its ID equal to its pawn index, so element 1 is ID 1 with art
        // "Bubble_Firebat". A bubble for unit ID i therefore shows the sprite of the pawn at index
        // i.
        DroppedPickup_Bubble.TSoliderElem[] elems = new DroppedPickup_Bubble.TSoliderElem[pawns.Length];
        for (int i = 0; i < elems.Length; i++)
        {
            elems[i] = new DroppedPickup_Bubble.TSoliderElem { ID = i, Spr = Art("Bubble_" + pawns[i].name) };
        }
        Set(bubble.GetComponent<DroppedPickup_Bubble>(), "elems", elems);
        GameObject tomb = pickup<DroppedPickup_TombStone>("TombStone");
        // A single object carries all three factories. The weapons list is copied to an array
        // inside the builder, so it holds whatever was added by then.
        SpawnPool = Prefab(() =>
        {
            GameObject go = new GameObject("SpawnPool");
            FactoryPawns fp = go.AddComponent<FactoryPawns>();
            fp.PawnPrefabs = pawns;
            fp.HeroPrefabs = new[] { hero };
            go.AddComponent<FactoryWeapons>().WeaponPrefabs = weapons.ToArray();
            FactoryDroppedPickup fd = go.AddComponent<FactoryDroppedPickup>();
            fd.BubblePrefab = bubble;
            fd.TombStonePrefab = tomb;
            return go;
        });
        Barrack = Prefab(barrack);
        Tree = Prefab(() =>
        {
            GameObject go = new GameObject("Tree");
            go.AddComponent<SphereCollider>().radius = 0.5f;
            // A tree is a 0.5-radius solid collider marked as world geometry, plus its sprite.
            go.AddComponent<AObstacle>().IsWorldGeometry = true;
            Sprite(go.transform, "TreeSprite");
            return go;
        });
    }

    /// <summary>A team: the controller with its components and the trigger that sees targets and tombstones.</summary>
    public static GameObject Controller(string name, Type type, bool isAI, int heroID, params int[] units)
    {
        // Used for the player, the bot and the scenes' neutral squads. AIUpgradeComponent is added
        // only when the type is exactly AIRobot, because the Type comparison does not match
        // subclasses.
        GameObject go = new GameObject(name);
        // The type must derive from AIController; otherwise this cast throws InvalidCastException.
        AIController c = (AIController)go.AddComponent(type);
        if (typeof(AIRobot) == type) go.AddComponent<AIUpgradeComponent>();
        go.AddComponent<ScoreComponent>();
        go.AddComponent<UpgradeComponent>();
        go.AddComponent<FormationComponent>();
        go.AddComponent<ReasearchComponent>();
        Set(c, "isAIContrll", isAI);
        Set(c, "bShouldCapture", true);
        Set(c, "initializeHeroID", heroID);
        Set(c, "initializeUnits", units);
        Set(c, "initializeFMT", EFORMATION.NORMAL);
        // The Detect child is one 5-radius trigger sphere holding both detectors, each owned by
        // this controller.
        GameObject detect = Obj("Detect", go.transform);
        Trigger(detect, 5f);
        Set(detect.AddComponent<Trigger_DetectTargetable>(), "Owner", c);
        Set(detect.AddComponent<Trigger_DetectTomb>(), "Owner", c);
        return go;
    }

    /// <summary>A soldier: body skin, flag, buff mark, movement, a weapon child for shooters, caster parts.</summary>
    static GameObject unit(string name, Type type, int rating, int health, int population, bool creature,
        string gun = null, float range = 0f, int damage = 0, float interval = 1f, int muzzles = 0)
    {
        // Creatures move at 2 and machines at 1.5. baseDPS is damage / interval truncated: Marine
        // 10/1 = 10, Firebat 15/0.5 = 30, TankRocket 40/2 = 20. Units without a gun (Medic, God,
        // Shaman) get 5.
        return Prefab(() =>
        {
            GameObject go = new GameObject(name);
            go.AddComponent<SphereCollider>().radius = 0.3f;
            go.AddComponent<Rigidbody>();
            go.AddComponent<BaseMoveComponent>().MaxSpeed = creature ? 2f : 1.5f;
            ASoldier s = (ASoldier)go.AddComponent(type);
            s.TeamRating = rating;
            Set(s, "baseMaxHealth", health);
            Set(s, "basePopulation", population);
            Set(s, "baseDPS", null == gun ? 5 : (int)(damage / interval));
            Set(s, "bCreatures", creature);
            Set(s, "bShouldRotate", true);
            SpriteRenderer body = Sprite(go.transform, "Body");
            Set(s, "AvatarSkins", new AAgent.AvatarSkin { Body = body, Twc = Off(body.gameObject.AddComponent<TweenColor>()) });
            // The walk tween is built switched off; it moves the body sprite to (0, 0, 0.1) over
            // 0.25.
            TweenPosition walk = Off(body.gameObject.AddComponent<TweenPosition>());
            walk.to = new Vector3(0f, 0f, 0.1f);
            walk.duration = 0.25f;
            Set(s, "MoveTP_Anim", walk);
            Set(s, "TeamFlags", Sprite(go.transform, "Flag"));
            s.BuffAndDebuff = Sprite(go.transform, "Buff");
            if (s is AST_Marine || s is AST_Firebat) Set(s, "animator", go.AddComponent<Animator>());
            if (null != gun)
            {
                // Two weapon objects are built. One is parented to the unit; the unparented spare
                // goes into weapons for FactoryWeapons and also becomes WeaponDefault.
                weapon(gun, range, damage, interval, muzzles).transform.SetParent(go.transform, false);
                GameObject spare = weapon(gun, range, damage, interval, muzzles);
                weapons.Add(spare);
                Set(s, "WeaponDefault", spare);
            }
            // Only AST_PowerBase kinds get a power bar of their own.
            if (s is AST_PowerBase)
            {
                HUDPowerBar power = Add<HUDPowerBar>("PowerBar", go.transform);
                Bar(power.transform, "Power");
                Set(s, "powerBar", power);
            }
            if (s is AST_Medic) Set(s, "TractionLine", Add<LineRenderer>("Beam", go.transform));
            if (s is AST_God) caster(s, "SpellLight", "TSLight");
            if (s is AST_Shaman) caster(s, "RedEye", "TSRedEye");
            return go;
        });
    }

    static void caster(ASoldier s, string light, string tween)
    {
        // The sprite object and the field share the light name, and the switched-off scale tween
        // goes into the field named by tween.
        SpriteRenderer sr = Sprite(s.transform, light);
        Set(s, light, sr);
        Set(s, tween, Off(sr.gameObject.AddComponent<TweenScale>()));
    }

    /// <summary>A weapon: its muzzles are its children, clockwise from forward.</summary>
    static GameObject weapon(string weaponClass, float range, int damage, float interval, int muzzles)
    {
        // Muzzles sit on a 0.3 circle at angle 2πi/n, with x from sin and z from cos. With four
        // muzzles they land at (0, 0.3), (0.3, 0), (0, -0.3) and (-0.3, 0). A single muzzle sits
        // straight ahead, and units without a gun get no weapon at all.
        GameObject go = new GameObject(weaponClass);
        Weapon w = go.AddComponent<Weapon>();
        w.WeaponClass = weaponClass;
        w.FireRange = range;
        w.Damage = damage;
        w.FireInterval = interval;
        for (int i = 0; i < muzzles; i++)
        {
            float a = 2f * Mathf.PI * i / muzzles;
            Obj("Muzzle" + i, go.transform, 0.3f * Mathf.Sin(a), 0.3f * Mathf.Cos(a));
        }
        return go;
    }

    /// <summary>A pickup lies above the units, so a tap picks it first.</summary>
    static GameObject pickup<T>(string name) where T : DroppedPickup
    {
        // The 0.4-radius collider is centred 1 above the ground.
        return Prefab(() =>
        {
            GameObject go = new GameObject(name);
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.radius = 0.4f;
            c.center = new Vector3(0f, 1f, 0f);
            Set(go.AddComponent<T>(), "PickupSpr", Sprite(go.transform, name + "Sprite"));
            return go;
        });
    }

    /// <summary>A barrack: its zone with capture bars, three recruit points and the stock bar.</summary>
    static GameObject barrack()
    {
        // The barrack's box is a 3×1×3 trigger, and its influence zone is a 1.5-radius sphere.
        GameObject go = new GameObject("Barrack");
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(3f, 1f, 3f);
        box.isTrigger = true;
        ABarrack b = go.AddComponent<ABarrack>();
        Set(b, "AllBodys", new List<SpriteRenderer> { Sprite(go.transform, "BarrackBody") });
        Set(b, "Influence", Influence(go.transform, 1.5f));
        Transform recruit = Obj("Recruit", go.transform).transform;
        // Recruit points sit at local x = -1, 0, 1 on the line z = -2.
        for (int i = 0; i < 3; i++) Obj("RecruitPos" + i, recruit, i - 1f, -2f);
        Set(b, "RecruitTrans", recruit);
        HUDPowerBar stock = Add<HUDPowerBar>("RecruitPower", go.transform);
        Bar(stock.transform, "Stock");
        Set(b, "RecruitPower", stock);
        return go;
    }
}
