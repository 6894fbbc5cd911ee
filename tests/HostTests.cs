using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The jobs the host's scenes make work, driven with the commands a user types.</summary>
public class HostTests
{
    /// <summary>A prefs file holding "key type value" triples, as the host's --prefs reads it.</summary>
    public static string Prefs(params string[] entries)
    {
        string path = Path.GetTempFileName();
        string text = "";
        for (int i = 0; i + 2 < entries.Length; i += 3) text += entries[i] + "\t" + entries[i + 1] + "\t" + entries[i + 2] + "\n";
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void LoaderOpensTheTutorialFirstThenTheMenu()
    {
        string prefs = Prefs();
        HostSession first = new HostSession("Loader", prefs);
        Assert.Contains("[Umeng] resume", first.Output);
        Assert.Contains("[scene Map_TU_00]", first.Output);
        Assert.Equal("Map_TU_00", PlayerPrefs.GetString("MapLastName"));

        HostSession later = new HostSession("Loader", prefs);
        Assert.Contains("[scene MenuScene]", later.Output);
        Assert.DoesNotContain("Map_TU_00", later.Output);
        File.Delete(prefs);
    }

    [Fact]
    public void MenuBrowsesTheMapsKeepsTheNameAndPlaysTheChosenMap()
    {
        string prefs = Prefs("Map_FA_01_BestScore", "int", "7000", "PreviousName", "string", "Ada");
        HostSession menu = new HostSession("MenuScene", prefs);
        string screen = menu.Run("show");
        Assert.Contains("input InputName: Ada", screen);
        Assert.Contains("image ImgMap: Map_CP_01", screen);
        Assert.Contains("buttons: BtnPlay BtnRight\n", screen);
        Assert.DoesNotContain("text BestScore:", screen);
        Assert.DoesNotContain("image Star1", screen);

        menu.Run("click BtnRight");
        screen = menu.Run("show");
        Assert.Contains("image ImgMap: Map_FA_01", screen);
        Assert.Contains("text BestScore: 7000", screen);
        Assert.Contains("image Star2", screen);
        Assert.DoesNotContain("image Star3", screen);
        Assert.Contains("buttons: BtnPlay BtnLeft BtnRight\n", screen);

        menu.Run("click BtnRight");
        Assert.Contains("buttons: BtnPlay BtnLeft\n", menu.Run("show"));
        menu.Run("click BtnLeft");
        menu.Run("type InputName Grace Hopper");
        Assert.Contains("[scene Map_FA_01]", menu.Run("click BtnPlay"));
        Assert.Equal(1, PlayerPrefs.GetInt("MapLastID"));

        string again = new HostSession("MenuScene", prefs).Run("show");
        Assert.Contains("input InputName: Grace Hopper", again);
        Assert.Contains("image ImgMap: Map_FA_01", again);
        File.Delete(prefs);
    }

    [Fact]
    public void SwitchOpensTheLastMapPlayedOrTheMenu()
    {
        Assert.Contains("[scene MenuScene]", new HostSession("SwitchScene").Output);

        string prefs = Prefs("MapLastName", "string", "Map_TD_01");
        Assert.Contains("[scene Map_TD_01]", new HostSession("SwitchScene", prefs).Output);
        File.Delete(prefs);
    }
}
