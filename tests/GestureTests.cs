/*
 * Checks gesture recognition and the card panels, first in isolation and then through whole
 * HostSession games. The gesture test runs a stroke through the same resample, normalize and
 * recognize sequence the game uses, against the singleton template library. The panel tests build
 * a HUD by hand from bare GameObjects and bind it to a player made by makePlayer. They advance
 * simulated time with Engine.Run so tweens and panel closing can finish before asserting. The
 * session tests seed Unity's random generator so each map plays the same way, drive it by text
 * commands and read the resulting screen and log text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GestureTests
{
    /// <summary>
    /// Returns the library's best result for the stroke. A result ID below zero means no template
    /// matched, which the scribble checks rely on.
    /// </summary>
    static Gesture_Recognize.Result recognize(List<Vector2> stroke)
    {
        // The steps of Gesture_Touch.doFormationPoints.
        var rcog = new Gesture_Recognize(stroke, -1, string.Empty);
        List<Vector2> world = rcog.Resample(64);
        // The first resampled point is expected to be the stroke's own first point, so resampling
        // keeps where the stroke began.
        Assert.Equal(stroke[0], world[0]);
        rcog.Normalize();
        // Recognize reads the shared library singleton, so the caller has to have loaded it first.
        return rcog.Recognize(Singleton<Gesture_Library>.Instance, false);
    }

    [Fact]
    public void EachTemplateIsRecognisedAtAnySizeAndPlaceAndScribblesAreNot()
    {
        Gesture_Library library = Singleton<Gesture_Library>.Instance;
        // After a second load there are still exactly nine templates, so the ID check below also
        // shows that reloading does not add duplicates.
        library.LoadLibrary();
        library.LoadLibrary();
        // V to TRIANGLE: the formations drawn, not picked from the panel or kept for the AI.
        Assert.Equal(new[] { 5, 6, 7, 8, 9, 10, 11, 12, 13 }, library.Templates.ConvertAll(t => t.ID));

        foreach (Gesture_Recognize template in library.Templates)
        {
            var stroke = new List<Vector2>();
            // Takes every second template point, scales it by 7 and moves it by (30, -12), so the
            // stroke differs in size, place and point count. For example, a template point (1, 2)
            // becomes (37, 2).
            for (int i = 0; i < template.Points.Count; i += 2)
                stroke.Add(template.Points[i] * 7f + new Vector2(30f, -12f));
            Assert.Equal(template.ID, recognize(stroke).ID);
        }

        // A two-point straight line and a zigzag that doubles back; both are expected to return a
        // negative ID.
        var line = new List<Vector2> { new Vector2(0f, 0f), new Vector2(4f, 0f) };
        var zigzag = new List<Vector2> { new Vector2(0f, 0f), new Vector2(1f, 3f), new Vector2(2f, 0.5f),
            new Vector2(3f, 3.5f), new Vector2(4f, 1f), new Vector2(2f, 2f) };
        Assert.True(0 > recognize(line).ID);
        Assert.True(0 > recognize(zigzag).ID);
    }

    /// <summary>
    /// Builds a bare player: the research and trade tables are loaded, the upgrade and research
    /// components are attached, and the research component is respawned. A team-0 TacticalGroup is
    /// written straight into the private tacticalTeam field with Engine.SetField.
    /// </summary>
    static AIPlayer makePlayer()
    {
        // As LoaderScript and GameMode do.
        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();
        Singleton<TTrade_DataTable>.Instance.LoadAllTable();
        var go = new GameObject("Player");
        go.AddComponent<UpgradeComponent>();
        go.AddComponent<ReasearchComponent>().Respawn();
        AIPlayer player = go.AddComponent<AIPlayer>();
        Engine.SetField(player, "tacticalTeam", new TacticalGroup(0));
        return player;
    }

    /// <summary>
    /// Makes one card under the panel, with a Button and TweenFlipCards on the card and two child
    /// Images. The Images are returned through out parameters so the caller can store them in the
    /// HUD entry in the same call.
    /// </summary>
    static GameObject makeCard(GameObject panel, int i, out Image icon, out Image mask)
    {
        var card = new GameObject("Card" + i);
        card.transform.SetParent(panel.transform);
        card.AddComponent<Button>();
        card.AddComponent<TweenFlipCards>();
        icon = new GameObject("Icon").AddComponent<Image>();
        icon.transform.SetParent(card.transform);
        mask = new GameObject("Mask").AddComponent<Image>();
        mask.transform.SetParent(card.transform);
        return card;
    }

    [Fact]
    public void TradeCardsThatCannotBeAffordedAreGreyAndTradeNothing()
    {
        // Messenger is called statically, so listeners bound by earlier tests would still be
        // registered. Clearing them leaves only this panel answering the broadcast.
        Engine.Reset();
        Messenger.RemoveAllListener();
        AIPlayer player = makePlayer();
        // Every trade property is built so the panel has trades to show.
        player.TradeModifier = new TTrade_Modifier();
        player.TradeModifier.BuildAllPropertys();

        var panel = new GameObject("Trade");
        HUDTradeRegions hud = panel.AddComponent<HUDTradeRegions>();
        hud.hudList = new HUDTradeRegions.HUDUpgrade[3];
        for (int i = 0; i < 3; i++)
        {
            var up = new HUDTradeRegions.HUDUpgrade();
            up.GO = makeCard(panel, i, out up.Icon, out up.MaskGray);
            up.Btn = up.GO.GetComponent<Button>();
            up.TFC = up.GO.GetComponent<TweenFlipCards>();
            hud.hudList[i] = up;
        }
        // The panel starts hidden, so the check below shows the broadcast is what opens it.
        panel.SetActive(false);
        hud.BindPlayer(player);

        // The empty squad has none of the units that any trade gives away.
        Messenger<AIPlayer>.Broadcast(MessageTypes.PlayerTradeEnter, player);
        Engine.Run(0.5f);
        Assert.True(panel.activeSelf);
        foreach (HUDTradeRegions.HUDUpgrade up in hud.hudList)
        {
            // An unaffordable card cannot be pressed, its icon is gray and it is not flipped (x
            // scale 1).
            Assert.False(up.Btn.interactable);
            Assert.Equal(Color.gray, up.Icon.color);
            Assert.Equal(1f, up.GO.transform.localScale.x);
        }

        // Clicking a gray card anyway trades no units. After 1.5 s the panel is closed and the
        // clicked card's x scale is 0.
        hud.OnClicked(hud.hudList[0].GO);
        Engine.Run(1.5f);
        Assert.Equal(0, player.TeamAgentCount);
        Assert.False(panel.activeSelf);
        Assert.Equal(0f, hud.hudList[0].GO.transform.localScale.x);
        Assert.Equal(0, Engine.LoggedExceptions);
        // Cleared again so this panel's listeners do not reach later tests.
        Messenger.RemoveAllListener();
    }

    [Fact]
    public void ResearchCardsStayOfferedWhileLevelsRemainUnspent()
    {
        Engine.Reset();
        AIPlayer player = makePlayer();

        var panel = new GameObject("Research");
        HUDResearchRegions hud = panel.AddComponent<HUDResearchRegions>();
        hud.hudList = new HUDResearchRegions.HUDUpgrade[3];
        for (int i = 0; i < 3; i++)
        {
            var up = new HUDResearchRegions.HUDUpgrade();
            up.GO = makeCard(panel, i, out up.Icon, out up.MaskGray);
            // The lock image and the gray mask are the same Image here.
            up.Locked = up.MaskGray;
            up.Btn = up.GO.GetComponent<Button>();
            up.TFC = up.GO.GetComponent<TweenFlipCards>();
            hud.hudList[i] = up;
        }
        panel.SetActive(false);
        hud.BindPlayer(player);

        // Two levels gained at once leave two picks.
        player.UpgradeComp.AddLevels(2);
        Engine.Run(0.5f);
        Assert.True(panel.activeSelf);

        // After the first pick the panel stays open and all three cards come back pressable and
        // full width.
        hud.OnClicked(hud.hudList[0].GO);
        Engine.Run(1.5f);
        Assert.True(panel.activeSelf);
        foreach (HUDResearchRegions.HUDUpgrade up in hud.hudList)
        {
            Assert.True(up.Btn.interactable);
            Assert.Equal(1f, up.GO.transform.localScale.x);
        }

        // The second pick spends the last level, and the panel closes.
        hud.OnClicked(hud.hudList[1].GO);
        Engine.Run(1.5f);
        Assert.False(panel.activeSelf);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    /// <summary>
    /// Builds a "drag" command whose points are (x, z) offsets from `from`. With from = (2, 0, 3)
    /// and xz = 0, 1, 0.5, 0 it gives "drag 2 4 2.5 3". An odd last value is dropped by the loop
    /// bound, and invariant culture keeps the decimal point a dot whatever the locale.
    /// </summary>
    static string drag(Vector3 from, params float[] xz)
    {
        string line = "drag";
        for (int i = 0; i + 1 < xz.Length; i += 2)
            line += string.Format(System.Globalization.CultureInfo.InvariantCulture, " {0} {1}", from.x + xz[i], from.z + xz[i + 1]);
        return line;
    }

    [Fact]
    public void ADrawnShapePicksItsFormationAnyOtherStrokeLaysTheSquadAlongIt()
    {
        UnityEngine.Random.InitState(1);
        var session = new HostSession("Map_CP_01");
        session.Run("wait 1");
        AIController player = MonoSingleton<GameManager>.Instance.thisPlayer;
        Vector3 h = player.TeamHero.Location;

        // Seven points going down and back up from the hero make a V. The log is expected to name
        // it with template ID 5, and the formation switches to V.
        Assert.Contains("Gesture: V (5)", session.Run(drag(h, 0, 1, 0.5f, 0, 1, -1, 1.5f, -2, 2, -1, 2.5f, 0, 3, 1)));
        Assert.Equal(EFORMATION.V, player.FormationComp.tfCurrent);
        // The expected hero place, h + (1.5, 0, -0.5), is the middle of the stroke's x span 0 to 3
        // and z span -2 to 1.
        session.Run("wait 3");
        // The leader takes the middle of the drawn shape.
        Assert.True((player.TeamHero.Location - (h + new Vector3(1.5f, 0f, -0.5f))).Size2D() < 0.3f);

        // Five points are too few to draw anything.
        Assert.DoesNotContain("Gesture", session.Run(drag(h, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0)));
        // The ignored five-point drag leaves the V formation in place.
        Assert.Equal(EFORMATION.V, player.FormationComp.tfCurrent);

        // A straight line matches no shape: the squad stands along it.
        Assert.Contains("no match", session.Run(drag(h, -3, 2, -2, 2, -1, 2, 0, 2, 1, 2, 2, 2, 3, 2, 4, 2)));
        // An unmatched stroke switches the squad to the GESTURE formation.
        Assert.Equal(EFORMATION.GESTURE, player.FormationComp.tfCurrent);
        session.Run("wait 4");
        // The line runs along z = 2 from x = -3 to 4, so each agent must end within 0.3 of that
        // line and within 0.3 past its ends.
        foreach (TacticalAgent agent in player.TeamGroup.TeamAgents)
        {
            Vector3 p = agent.Instigator.Location - h;
            Assert.InRange(p.z, 1.7f, 2.3f);
            Assert.InRange(p.x, -3.3f, 4.3f);
        }
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void EnteringABarrackOffersTradesAndAnAffordableCardTradesUnits()
    {
        UnityEngine.Random.InitState(3);
        var session = new HostSession("Map_CP_01");
        // The tap at (-6, -6) walks the hero to the barrack there; ten seconds later the trade
        // panel shows three cards.
        session.Run("tap -6 -6");
        session.Run("wait 10");
        string screen = session.Run("show");
        Assert.Contains("buttons: TradeCard1 TradeCard2 TradeCard3 ", screen);
        Assert.Contains("image TradeCard3Icon: trade_", screen);

        AIPlayer player = (AIPlayer)MonoSingleton<GameManager>.Instance.thisPlayer;
        HUDTradeRegions hud = MonoSingleton<GameHUD>.Instance.hudTradeRegions;
        // Finds the first card the player can press. The trade behind it is looked up through
        // AllUplvlMap at the same index.
        int card = System.Array.FindIndex(hud.hudList, up => up.Btn.interactable);
        TTrade_TPropertys trade = Singleton<TTrade_DataTable>.Instance.PropsTable[player.TradeModifier.AllUplvlMap[card]];
        // Counts of the unit given and the unit made, taken before the click.
        int given = player.TeamGroup.GetAgentCount(trade.UnitID);
        int made = player.TeamGroup.GetAgentCount(trade.MakeUnitID);

        session.Run("click TradeCard" + (card + 1));
        // Exactly MakeUnitNums new units of the made kind are expected.
        Assert.Equal(made + trade.MakeUnitNums, player.TeamGroup.GetAgentCount(trade.MakeUnitID));
        // The barrack may recruit a marine in the same frame; the hero, though unit 0, stays.
        Assert.True(given - trade.UnitNums + 1 >= player.TeamGroup.GetAgentCount(trade.UnitID));
        Assert.True(player.TeamHero.IsAlive);
        session.Run("wait 2");
        // Two seconds after the click no trade card is on screen.
        Assert.DoesNotContain("TradeCard", session.Run("show"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void EachLevelGainedOffersResearchAndAPickAppliesIt()
    {
        // The cards are dealt as the map loads.
        UnityEngine.Random.InitState(4);
        var session = new HostSession("Map_CP_01");
        // Key 1 raises the player from level 1 to level 2, which deals research cards.
        session.Run("key 1");
        session.Run("wait 0.5");
        string screen = session.Run("show");
        Assert.Contains("text Level: LV: 2", screen);
        Assert.Contains("text Troops: 4 / 25", screen);
        // The dot matches the card's number, so the group captures the card name to click.
        Match troops = Regex.Match(screen, "image (ResearchCard.)Icon: res_troops_10");
        Assert.True(troops.Success, screen);

        session.Run("click " + troops.Groups[1].Value);
        session.Run("wait 2");
        screen = session.Run("show");
        // Picking that card raises the troop cap from 25 to 35 and closes the research panel.
        Assert.Contains("text Troops: 4 / 35", screen);
        Assert.DoesNotContain("ResearchCard", screen);
        Assert.Equal(0, Engine.LoggedExceptions);
    }
}
