/*
 * Runs the host's scenes through HostSession and checks what a user would see and what gets
 * logged. Each session starts from a scene name and, optionally, a prefs file made by Prefs.
 * Commands such as show, tap, click, key, type, wait and quit return text, while Output keeps
 * everything logged so far. Tests that pass the same prefs file to two sessions check what the
 * first session left for the second, and PlayerPrefs is read directly for stored values. The
 * reported helper checks that one event was written to each of the three analytics logs in their
 * own formats.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>What the host's scenes let a user do, driven with the commands a user types.</summary>
public class HostTests
{
    /// <summary>A prefs file holding "key type value" triples, as the host's --prefs reads it.</summary>
    public static string Prefs(params string[] entries)
    {
        // GetTempFileName creates the file, and one tab-separated line is written per complete
        // triple. Prefs("A", "int", "7") writes "A\tint\t7\n", and a trailing incomplete triple is
        // dropped. Prefs() leaves the file empty for a fresh start.
        string path = Path.GetTempFileName();
        string text = "";
        for (int i = 0; i + 2 < entries.Length; i += 3) text += entries[i] + "\t" + entries[i + 1] + "\t" + entries[i + 2] + "\n";
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void LoaderOpensTheTutorialFirstThenTheMenuWhereEscapeQuits()
    {
        string prefs = Prefs();
        // With nothing stored, the loader goes to the tutorial map and records it as the last map.
        HostSession first = new HostSession("Loader", prefs);
        Assert.Contains("[Umeng] resume", first.Output);
        Assert.Contains("[scene Map_TU_00]", first.Output);
        Assert.Equal("Map_TU_00", PlayerPrefs.GetString("MapLastName"));
        Assert.Contains("[Umeng] kill process", first.Run("quit"));

        // A second loader on the same prefs file goes to the menu instead, so the first run's
        // progress carried over.
        HostSession later = new HostSession("Loader", prefs);
        Assert.Contains("[scene MenuScene]", later.Output);
        Assert.DoesNotContain("Map_TU_00", later.Output);
        // Escape in the menu sends the GameReport Exit event and ends the session.
        reported(later.Run("key Escape"), "GameReport", "Exit");
        Assert.True(later.Ended);
        later.Close();
        // Closing a session that has already ended must not log a second kill process line.
        Assert.Single(Regex.Matches(later.Output, @"\[Umeng\] kill process"));
        File.Delete(prefs);
    }

    [Fact]
    public void MenuBrowsesTheMapsKeepsTheNameAndPlaysTheChosenMap()
    {
        // The stored values are a best score of 7000 for Map_FA_01 and a previous player name.
        string prefs = Prefs("Map_FA_01_BestScore", "int", "7000", "PreviousName", "string", "Ada");
        HostSession menu = new HostSession("MenuScene", prefs);
        string screen = menu.Run("show");
        Assert.Contains("input InputName: Ada", screen);
        Assert.Contains("image ImgMap: Map_CP_01", screen);
        // The first map shows no left arrow, and with no record stored it shows no best score or
        // stars.
        Assert.Contains("buttons: BtnPlay BtnRight\n", screen);
        Assert.DoesNotContain("text BestScore:", screen);
        Assert.DoesNotContain("image Star1", screen);

        menu.Run("click BtnRight");
        screen = menu.Run("show");
        // The second map shows its stored score with two stars but not three, and both arrows.
        Assert.Contains("image ImgMap: Map_FA_01", screen);
        Assert.Contains("text BestScore: 7000", screen);
        Assert.Contains("image Star2", screen);
        Assert.DoesNotContain("image Star3", screen);
        Assert.Contains("buttons: BtnPlay BtnLeft BtnRight\n", screen);

        menu.Run("click BtnRight");
        // The third map is the last, so only the left arrow remains.
        Assert.Contains("buttons: BtnPlay BtnLeft\n", menu.Run("show"));
        menu.Run("click BtnLeft");
        menu.Run("type InputName Grace Hopper");
        // Back on the second map with a new name, Play loads that map and stores MapLastID 1.
        Assert.Contains("[scene Map_FA_01]", menu.Run("click BtnPlay"));
        Assert.Equal(1, PlayerPrefs.GetInt("MapLastID"));

        // A new menu session on the same prefs shows the typed name and the map last played.
        string again = new HostSession("MenuScene", prefs).Run("show");
        Assert.Contains("input InputName: Grace Hopper", again);
        Assert.Contains("image ImgMap: Map_FA_01", again);
        File.Delete(prefs);
    }

    [Fact]
    public void SwitchOpensTheLastMapPlayedOrTheMenu()
    {
        // Without prefs the switch scene goes to the menu; with MapLastName stored it opens that
        // map.
        Assert.Contains("[scene MenuScene]", new HostSession("SwitchScene").Output);

        string prefs = Prefs("MapLastName", "string", "Map_TD_01");
        Assert.Contains("[scene Map_TD_01]", new HostSession("SwitchScene", prefs).Output);
        File.Delete(prefs);
    }

    /// <summary>
    /// Finds the first "(x, y)" pair on the same line after the given text and parses it with
    /// invariant culture. For "camera at (1.5, -2.0)" and before = "camera " it returns (1.5, -2).
    /// A failed assertion names the missing prefix.
    /// </summary>
    static Vector2 place(string screen, string before)
    {
        Match m = Regex.Match(screen, Regex.Escape(before) + @"[^\n]*?\((-?[\d.]+), (-?[\d.]+)\)");
        Assert.True(m.Success, before);
        return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void TutorialHintsAdvanceToVictoryAndContinueOpensTheMenu()
    {
        HostSession tu = new HostSession("Map_TU_00");
        // No hint shows at the start; the first appears after three seconds.
        Assert.DoesNotContain("text Tuto_00", tu.Run("show"));
        tu.Run("wait 3");
        // Each tap position completes one hint. Five seconds after the tap, hint i must be gone
        // and hint i + 1 shown, stepping from Tuto_00 to Tuto_04.
        string[] steps = { "0 5", "6 8", "12 8", "12 13" };
        for (int i = 0; i < steps.Length; i++)
        {
            Assert.Contains("text Tuto_0" + i + ":", tu.Run("show"));
            tu.Run("tap " + steps[i]);
            string screen = tu.Run("wait 5") + tu.Run("show");
            Assert.DoesNotContain("text Tuto_0" + i + ":", screen);
            Assert.Contains("text Tuto_0" + (i + 1) + ":", screen);
        }
        // The last tap ends the tutorial in victory with the third star shown and no score text.
        // Continue then returns to the menu.
        tu.Run("tap 0 16");
        tu.Run("wait 14");
        string won = tu.Run("show");
        Assert.DoesNotContain("text Tuto_04", won);
        Assert.Contains("text VictoryTitle: Victory", won);
        Assert.Contains("image VictoryStar3", won);
        Assert.Contains(" gray\n", won);
        Assert.DoesNotContain("text Score:", won);
        Assert.Contains("[scene MenuScene]", tu.Run("click BtnContinue"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void HudShowsScoreRankingLevelTroopsAndBars()
    {
        HostSession td = new HostSession("Map_TD_01");
        string screen = td.Run("show");
        // At the start the HUD shows score 0, the player ranked first in green, level 1 with an
        // empty experience bar, 4 of 25 troops and a full 300 health bar.
        Assert.Contains("text Score: 0\n", screen);
        Assert.Contains("text Board_rankText: <color=#00ff00>#1</color>\n", screen);
        Assert.Contains("text Level: LV: 1\n", screen);
        Assert.Contains("bar ExprBar: 0/1\n", screen);
        Assert.Contains("text Troops: 4 / 25\n", screen);
        Assert.Matches(@"bar Health at .*: 300/300\n", screen);

        // The first wave's robot outscores the player, who takes a barrack and recruits.
        td.Run("tap 4 4");
        screen = td.Run("wait 8") + td.Run("show");
        // The robot now ranks first, and the player, shown in green, ranks second.
        Assert.Contains("text Board_rankText: #1 | <color=#00ff00>#2</color>\n", screen);
        Assert.Contains("text Board_rankSelf: #2\n", screen);
        // The player's team score, taken from the team line, must be nonzero and match the HUD
        // score.
        string score = Regex.Match(screen, @"team 1 .* score (\d+) ").Groups[1].Value;
        Assert.NotEqual("0", score);
        Assert.Contains("text Score: " + score + "\n", screen);
        // The barrack at (4, 4) shows a stock bar of one digit out of 5.
        Assert.Matches(@"bar Stock at \(4.0, 4.0\): \d/5\n", screen);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void WorldBuildersPutBarracksAtTheirMarkersAndTreesOffSpawnsAndBarracks()
    {
        // The scene has four barracks at their markers and 24 trees, each tree within 18.5 of the
        // centre on both axes.
        string screen = new HostSession("Map_CP_01").Run("show");
        Vector2[] barracks = { new Vector2(0f, 0f), new Vector2(6f, -6f), new Vector2(-6f, -6f), new Vector2(0f, 7f) };
        foreach (Vector2 b in barracks) Assert.Contains(string.Format(CultureInfo.InvariantCulture, "barrack at ({0:0.0}, {1:0.0})\n", b.x, b.y), screen);
        Match trees = Regex.Match(screen, @"trees 24: (.*)\n");
        Assert.True(trees.Success);
        foreach (Match t in Regex.Matches(trees.Groups[1].Value, @"\((-?[\d.]+), (-?[\d.]+)\)"))
        {
            Vector2 p = new Vector2(float.Parse(t.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(t.Groups[2].Value, CultureInfo.InvariantCulture));
            Assert.True(Mathf.Abs(p.x) <= 18.5f && Mathf.Abs(p.y) <= 18.5f, "in the area: " + p);
            // Spawn points keep their radius (2) clear, barracks their box (3 x 3), less a tree's jitter (0.5).
            foreach (SpawnPoint sp in Object.FindObjectsOfType<SpawnPoint>())
            {
                Assert.True((p - new Vector2(sp.transform.position.x, sp.transform.position.z)).magnitude > 1.5f, "off spawn: " + p);
            }
            // A tree clears a barrack if either axis gap exceeds 1.5, which tests against a square
            // rather than a circle.
            foreach (Vector2 b in barracks) Assert.True(Mathf.Abs(p.x - b.x) > 1.5f || Mathf.Abs(p.y - b.y) > 1.5f, "off barrack: " + p);
        }
    }

    [Fact]
    public void CheatKeysAddLevelsOpenTheTradePanelAndMakeTheHeroInvincible()
    {
        HostSession tu = new HostSession("Map_TU_00");
        // Key 1 takes the tutorial player from level 1 to 2, and key 2 from level 2 to 7; only key
        // 3 opens the trade panel.
        Assert.Contains("text Level: LV: 2\n", tu.Run("key 1") + tu.Run("show"));
        Assert.Contains("text Level: LV: 7\n", tu.Run("key 2") + tu.Run("show"));
        Assert.DoesNotContain("TradeCard", tu.Run("show"));
        tu.Run("key 3");
        Assert.Matches(@"buttons: .*TradeCard1.* TradeCard2.* TradeCard3", tu.Run("show"));

        AAgent hero = MonoSingleton<GameManager>.Instance.thisPlayer.TeamHero;
        Assert.False(hero.IsInvincible);
        // Key 4 makes the hero invincible, so 1000 damage leaves health at 300/300.
        tu.Run("key 4");
        Assert.True(hero.IsInvincible);
        hero.TakeDamage(1000, null, Vector3.zero, Vector3.zero);
        Assert.Contains(" hero 300/300 ", tu.Run("show"));
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    [Fact]
    public void CameraFollowsZoomsOnDeathAndRestartAndTurnsGrayOnGameOver()
    {
        HostSession cp = new HostSession("Map_CP_01");
        string screen = cp.Run("wait 1") + cp.Run("show");
        // At the start the camera size is 5 and the camera is within 1 of the player's team.
        Assert.Contains(" size 5.0\n", screen);
        Vector2 start = place(screen, "team 1 ");
        Assert.True((start - place(screen, "camera ")).magnitude < 1f);
        // A barrack's zone is free of trees, so the tap falls on the floor.
        cp.Run("tap -6 -6");
        screen = cp.Run("wait 3") + cp.Run("show");
        Vector2 hero = place(screen, "team 1 ");
        // The hero moved more than 3, and the camera stayed within 1 of it.
        Assert.True((hero - start).magnitude > 3f);
        Assert.True((hero - place(screen, "camera ")).magnitude < 1f);

        // After lethal damage and three seconds, the camera has grown to size 7 and turned gray,
        // and the game over title is up.
        MonoSingleton<GameManager>.Instance.thisPlayer.TeamHero.TakeDamage(100000, null, Vector3.zero, Vector3.zero);
        screen = cp.Run("wait 3") + cp.Run("show");
        Assert.Contains(" size 7.0 gray\n", screen);
        Assert.Contains("text OverTitle: Game Over", screen);

        // Replay restores size 5, and the camera returns to the player.
        cp.Run("click BtnReplay");
        screen = cp.Run("wait 2") + cp.Run("show");
        Assert.Contains(" size 5.0\n", screen);
        Assert.True((place(screen, "team 1 ") - place(screen, "camera ")).magnitude < 1f);
        Assert.Equal(0, Engine.LoggedExceptions);
    }

    /// <summary>An event reached all three services: Umeng, TalkingData and Unity Analytics.</summary>
    static void reported(string log, string key, string label = null)
    {
        // The first log takes the label after a space, while the other two append "=1"; with no
        // label every line ends at the key. EnterLevel with Map_TU_00 expects "event EnterLevel
        // Map_TU_00" in the first log and "EnterLevel Map_TU_00=1" in the other two.
        string tail = null == label ? "\n" : " " + label + "=1\n";
        Assert.Contains("[Umeng] event " + key + (null == label ? "" : " " + label) + "\n", log);
        Assert.Contains("[TalkingData] event " + key + tail, log);
        Assert.Contains("[Unity Analytics] " + key + tail, log);
    }

    [Fact]
    public void AnalyticsReceiveStartLevelsTutorialStepsTradesResearchRecordsAndFinish()
    {
        string prefs = Prefs();
        // A fresh loader starts level lv-0 in two logs and reports entering the tutorial map.
        HostSession tu = new HostSession("Loader", prefs);
        Assert.Contains("[Umeng] resume\n", tu.Output);
        Assert.Contains("[Umeng] start level lv-0\n[TalkingData] mission begin lv-0\n", tu.Output);
        reported(tu.Output, "EnterLevel", "Map_TU_00");
        // The same taps as the first two tutorial hints report Tutorial steps 1 and 2.
        tu.Run("tap 0 5");
        tu.Run("wait 4");
        tu.Run("tap 6 8");
        tu.Run("wait 10");
        reported(tu.Output, "Tutorial", "1");
        reported(tu.Output, "Tutorial", "2");
        // The barrack opened the trade panel and recruited enough marines to pay for a card.
        tu.Run("click " + Regex.Match(tu.Run("show"), @"(TradeCard\d) ").Groups[1].Value);
        // Key 1 gains a level, and picking the first research card is expected to log
        // ReasearchTree in all three formats.
        tu.Run("key 1");
        tu.Run("click ResearchCard1");
        // The trade line holds numbers and unit names in the first log and ends in "=1" in the
        // other two.
        Assert.Matches(@"\[Umeng\] event TradeUnit \d+ \w+ for \d+ [\w ]+\n\[TalkingData\] event TradeUnit .*=1\n\[Unity Analytics\] TradeUnit .*=1\n", tu.Output);
        Assert.Matches(@"\[Umeng\] event ReasearchTree \w.*\n\[TalkingData\] event ReasearchTree .*=1\n\[Unity Analytics\] ReasearchTree .*=1\n", tu.Output);

        // A second loader on the same prefs opens the menu, and two right clicks reach Map_TD_01.
        HostSession td = new HostSession("Loader", prefs);
        td.Run("click BtnRight");
        td.Run("click BtnRight");
        td.Run("click BtnPlay");
        reported(td.Output, "EnterLevel", "Map_TD_01");
        td.Run("tap 4 4");
        td.Run("wait 10");
        // Killing the hero ends the game. This finishes lv-0 and reports FinishLevel and a new
        // record, both plain and keyed by the map name.
        MonoSingleton<GameManager>.Instance.thisPlayer.TeamHero.TakeDamage(100000, null, Vector3.zero, Vector3.zero);
        td.Run("wait 3");
        Assert.Contains("[Umeng] finish level lv-0\n[TalkingData] mission completed lv-0\n", td.Output);
        reported(td.Output, "FinishLevel", "Map_TD_01");
        reported(td.Output, "NewRecord");
        reported(td.Output, "Map_TD_01", "NewRecord");
        Assert.Equal(0, Engine.LoggedExceptions);
        File.Delete(prefs);
    }
}
