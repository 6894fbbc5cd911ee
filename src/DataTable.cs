/*
 * Lazily loads three text tables from Resources (names, player level experience, hero level
 * experience) into static arrays the first time a getter needs them, then answers lookups from
 * them. Level getters take a 1-based level and clamp it to the table, so out-of-range levels read
 * the first or last row. The static fields are shared by every instance and persist for the whole
 * run. It also hands out names and colors, maps a score to stars, and reads and writes two
 * lifetime counters in PlayerPrefs.
 */
using UnityEngine;

using System;
using System.IO;

using PathFinder2D;

/// <summary>
/// 
/// A singleton class as low level container of game
/// 
/// data!!! e.g.:
/// 
/// all names of players;
/// 
/// all level exper of player's level;
/// 
/// map table;
/// 
/// etc.
/// 
/// </summary>
public class DataTable : Singleton<DataTable>
{
    /// <summary>
    /// Name table lines in file order; null until parseNameTable loads it, and still null if the
    /// asset is missing.
    /// </summary>
    private static string[] sAllName;

    /// <summary>
    /// Experience per player level, indexed by level minus one.
    /// </summary>
    private static int[] sLevelUpExpers;

    private class THeroUpExpr
    {
        public int ID;
        public int UpExpr;
        public int GiveExpr;
    };
    /// <summary>
    /// Hero rows from HeroUp_Tbl, indexed by level minus one.
    /// </summary>
    private static THeroUpExpr[] sHeroLvlUpExpers;

    /// <summary>
    /// Cursor into sAllName shared by all calls; -1 means no random start has been picked yet.
    /// </summary>
    private static int sIndexName = -1;

    private void parseNameTable()
    {
        string[] resultString = null;

        TextAsset txt = Resources.Load("TextAssets/Names_Tbl", typeof(TextAsset)) as TextAsset;
        // A missing asset leaves sAllName null, so the next RandomAIName call tries to load it
        // again.
        if (null == txt)
            return;

        using (Stream sr = new MemoryStream(txt.bytes))
        using(StreamReader reader = new StreamReader(sr)) 
        {
            string strVal = reader.ReadToEnd(); //进行读取
            // Lines end in \n or \r\n; empty lines are dropped.
            resultString = strVal.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); //每一行的文本内容
        }
        sAllName = resultString;
    }

    /// <summary>
    /// 
    /// RandomAIName
    /// 
    /// </summary>
    /// <returns></returns>
    public string RandomAIName()
    {
        if (null == sAllName)
            parseNameTable();

        // Without a table, every call returns the fixed text UNKNOW.
        if (null != sAllName)
        {
            int Total = sAllName.Length;
            // Int Random.Range excludes its max, so the start is in 0..Total-2. Empty entries are
            // removed, so an empty table gives Total 0.
            if (-1 == sIndexName)
                sIndexName = UnityEngine.Random.Range(0, Total - 1);

            // After the random start, names are handed out in order and wrap around: with 10 names
            // and a start of 8, calls return names 8, 9, 0, 1 and so on.
            sIndexName = sIndexName % Total;
            return sAllName[sIndexName++];
        }
        else
            return "UNKNOW";
    }

    /// <summary>
    /// 
    /// RandomPlayerColor
    /// 
    /// </summary>
    /// <returns></returns>
    public Color RandomPlayerColor()
    {
        // Int Random.Range excludes 5, so each of the five listed colors is equally likely.
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                return Color.cyan;
            case 1:
                return Color.green;
            case 2:
                return new Color32(51, 161, 201, 255);
            case 3:
                return new Color32(160, 32, 240, 255);
            case 4:
                return new Color(1, 0.5f, 0, 1);
            default://black
                return Color.black;
        }
    }

    /// <summary>
    /// 
    /// RandomAIColor
    /// 
    /// </summary>
    /// <returns></returns>
    public Color RandomAIColor(int id)
    {
        // C# % keeps the sign of id, so a negative id such as -3 stays negative and falls to
        // black.
        id %= 8;/* Limit id < 8.*/
        switch (id)
        {
            case 0:
                return Color.cyan;
            case 1:
                return Color.green;
            case 2:
                return Color.magenta;
            case 3:
                return Color.yellow;
            case 4:
                return Color.blue;
            case 5:
                return new Color32(51, 161, 201, 255);
            case 6:
                return new Color32(160, 32, 240, 255);
            case 7:
                return new Color(1, 0.5f, 0, 1);
            default://black
                return Color.black;
        }
    }

    private void parseLevelTable()
    {
        string[] resultString = null;

        TextAsset txt = Resources.Load("TextAssets/LevelUp_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == txt)
            return;

        using (Stream sr = new MemoryStream(txt.bytes))
        using (StreamReader reader = new StreamReader(sr))
        {
            reader.ReadLine();//Skip first header text.
            string strVal = reader.ReadToEnd();     //进行读取
            resultString = strVal.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); //每一行的文本内容
        }
        // The array is sized by the non-empty line count.
        sLevelUpExpers = new int[resultString.Length];
        // The first data row is level 1. Each row needs at least two comma-separated fields with
        // an integer in the second, or the index or Convert.ToInt32 throws.
        for (int i= 0; i < resultString.Length; i++)
        {
            string lvlLine = resultString[i];
            if (string.IsNullOrEmpty(lvlLine))
                continue;

            string[] cols = lvlLine.Split(',');
            sLevelUpExpers[i] = Convert.ToInt32 (cols[1]);
        }
    }
    
    private void parseHeroLevelTable()
    {
        string[] resultString = null;
        
        TextAsset txt = Resources.Load("TextAssets/HeroUp_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == txt)
            return;
        
        using (Stream sr = new MemoryStream(txt.bytes))
        using (StreamReader reader = new StreamReader(sr))
        {
            reader.ReadLine();//Skip first header text.
            string strVal = reader.ReadToEnd();     //进行读取
            resultString = strVal.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); //每一行的文本内容
        }
        sHeroLvlUpExpers = new THeroUpExpr[resultString.Length];
        for (int i= 0; i < resultString.Length; i++)
        {
            string lvlLine = resultString[i];
            if (string.IsNullOrEmpty(lvlLine))
                continue;
            
            // Columns are ID, experience to level up and experience given, in that order; each
            // must parse as an integer.
            string[] cols = lvlLine.Split(',');

            var heroUpExper =  new THeroUpExpr();
            heroUpExper.ID = Convert.ToInt32 (cols[0]);
            heroUpExper.UpExpr = Convert.ToInt32 (cols[1]);
            heroUpExper.GiveExpr = Convert.ToInt32 (cols[2]);

            sHeroLvlUpExpers[i] = heroUpExper;
        }
    }

    public int GetLevelExper(int level)
    {
        if (null == sLevelUpExpers)
            parseLevelTable();

        // Example: with 30 rows, level 0 or 1 reads index 0 and level 45 reads index 29.
        level--;
        level = Mathf.Max(level, 0);
        level = Mathf.Min(level, sLevelUpExpers.Length - 1);
        return sLevelUpExpers[level];
    }

    public int GetHeroUpExper(int level)
    {
        if (null == sHeroLvlUpExpers)
            parseHeroLevelTable();

        // Same clamping as GetLevelExper, against the hero table.
        level--;
        level = Mathf.Max(level, 0);
        level = Mathf.Min(level, sHeroLvlUpExpers.Length - 1);
        return sHeroLvlUpExpers[level].UpExpr;
    }

    public int GetHeroGiveExper(int level)
    {
        if (null == sHeroLvlUpExpers)
            parseHeroLevelTable();

        // Same row as GetHeroUpExper, but returns the experience the hero gives.
        level--;
        level = Mathf.Max(level, 0);
        level = Mathf.Min(level, sHeroLvlUpExpers.Length - 1);
        return sHeroLvlUpExpers[level].GiveExpr;
    }

    public int GetStar(int currScore)
    {
        // The thresholds 1000, 6000 and 15000 each add a star, so 7000 gives 2 and anything below
        // 1000 gives 0.
        int star = 0;
        if (1000 <= currScore)
            star++;
        if (6000 <= currScore)
            star++;
        if (15000 <= currScore)
            star++;
        return star;
    }

    public int GetTotalKilledAgentCount()
    {
        // Returns 0 when the key was never saved.
        return PlayerPrefs.GetInt("TotalKilledAgentCount", 0);
    }
    public void SetTotalKilledAgentCount(int Val)
    {
        PlayerPrefs.SetInt("TotalKilledAgentCount", Val);
    }

    public int GetTotalBegunPlayCount()
    {
        return PlayerPrefs.GetInt("TotalBegunPlayCount", 0);
    }
    public void SetTotalBegunPlayCount(int Val)
    {
        PlayerPrefs.SetInt("TotalBegunPlayCount", Val);
    }
}
