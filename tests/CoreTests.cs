/*
 * Tests the messaging hub, the data tables read from Resources/TextAssets, and the research and
 * trade modifiers that draw level-up and trade choices from those tables. The table objects are
 * shared through Singleton<T>.Instance, so a test that edits a shipped file or a table row
 * restores it in a finally block. Tests do not run in parallel, so the tables and the message hub
 * are shared safely between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class CoreTests
{
    [Fact]
    public void MessengerRequiresAListenerUnlessToldNotToAndRemoveAllClearsEveryArity()
    {
        Messenger.RemoveAllListener();
        // With no listener a plain Broadcast throws InvalidOperationException;
        // DONT_REQUIRE_LISTENER allows it to go unheard.
        Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("T_ZERO"));
        Messenger.Broadcast("T_ZERO", MessengerMode.DONT_REQUIRE_LISTENER);

        int heard = 0;
        Messenger.AddListener("T_ZERO", () => heard += 1);
        Messenger<int>.AddListener("T_ONE", a => heard += a);
        Messenger<int, int>.AddListener("T_TWO", (a, b) => heard += a * b);
        Messenger.Broadcast("T_ZERO");
        Messenger<int>.Broadcast("T_ONE", 10);
        Messenger<int, int>.Broadcast("T_TWO", 10, 10);
        // 1 + 10 + 10 × 10 = 111, showing each arity's listener ran once with its own arguments.
        Assert.Equal(111, heard);

        Messenger.RemoveAllListener();
        Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("T_ZERO"));
        Assert.Throws<InvalidOperationException>(() => Messenger<int>.Broadcast("T_ONE", 1));
        Assert.Throws<InvalidOperationException>(() => Messenger<int, int>.Broadcast("T_TWO", 1, 1));
    }

    [Fact]
    public void DataTableCyclesNamesClampsLevelsAndCountsStars()
    {
        DataTable table = Singleton<DataTable>.Instance;
        int total = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/TextAssets/Names_Tbl.txt")).Length;
        List<string> names = new List<string>();
        // total + 1 draws: the first total names are all different, and the next wraps back to the
        // first name.
        for (int i = 0; i <= total; i++) names.Add(table.RandomAIName());
        Assert.Equal(total, names.Take(total).Distinct().Count());
        Assert.Equal(names[0], names[total]);

        // Levels below 1 read level 1, and levels past MAX_LEVELS read the last level, so 80
        // returns the final row, 130.
        Assert.Equal(table.GetLevelExper(1), table.GetLevelExper(0));
        Assert.Equal(table.GetLevelExper(GlobalConst.MAX_LEVELS), table.GetLevelExper(80));
        // The tables end with a newline; the top level still reads the last row.
        Assert.Equal(130, table.GetLevelExper(80));
        Assert.Equal(130, table.GetHeroUpExper(80));
        Assert.True(table.GetLevelExper(2) > table.GetLevelExper(1));
        Assert.Equal(table.GetHeroGiveExper(GlobalConst.MAX_LEVELS), table.GetHeroGiveExper(80));
        Assert.Equal(table.GetHeroUpExper(1), table.GetHeroUpExper(-3));

        // Star thresholds at 1000, 6000 and 15000: one point under 1000 gives 0 stars.
        Assert.Equal(0, table.GetStar(999));
        Assert.Equal(1, table.GetStar(1000));
        Assert.Equal(2, table.GetStar(6000));
        Assert.Equal(3, table.GetStar(15000));
    }

    [Fact]
    public void ShippedTablesLoadWholeAndAgreeWithTheEnums()
    {
        TReasearch_DataTable research = Singleton<TReasearch_DataTable>.Instance;
        research.LoadAllTable();
        Assert.Contains((int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT, research.PropsTable.Keys);
        foreach (TReasearch_TPropertys row in research.PropsTable.Values)
        {
            // IDs must be defined in the enum and below 100, since the research values are stored
            // in arrays of 100 indexed by ID.
            Assert.True(Enum.IsDefined(typeof(EREASEARCH_UPGRADE), row.ID) && row.ID < 100, "research " + row.ID);
            foreach (int next in row.NextUnlocked ?? new int[0]) Assert.Contains(next, research.PropsTable.Keys);
        }
        // The same table saved with Windows line endings reads the same.
        string tree = Path.Combine(AppContext.BaseDirectory, "Resources/TextAssets/ReasearchTree_Tbl.txt");
        string lf = File.ReadAllText(tree);
        // The shipped file is rewritten with CRLF endings and a fresh table is loaded from it; the
        // finally block restores the LF text.
        File.WriteAllText(tree, lf.Replace("\n", "\r\n"));
        try
        {
            TReasearch_DataTable crlf = new TReasearch_DataTable();
            crlf.LoadAllTable();
            Assert.Equal(research.PropsTable.Values.Select(r => r.Name), crlf.PropsTable.Values.Select(r => r.Name));
        }
        finally
        {
            File.WriteAllText(tree, lf);
        }

        TTrade_DataTable trade = Singleton<TTrade_DataTable>.Instance;
        trade.LoadAllTable();
        foreach (EREASEARCH_UPGRADE id in Enum.GetValues(typeof(EREASEARCH_UPGRADE)))
        {
            // Every TRADE_ enum value must have a trade row.
            if (id.ToString().StartsWith("TRADE_")) Assert.Contains((int)id, trade.PropsTable.Keys);
        }
        foreach (TTrade_TPropertys row in trade.PropsTable.Values)
        {
            Assert.InRange(row.UnitID, 0, 8);
            Assert.InRange(row.MakeUnitID, 1, 8);
        }
        Assert.True(3 < trade.RatingsTable[0].Percents.Count);
        foreach (TTrade_TRatings rating in trade.RatingsTable)
        {
            foreach (int id in rating.Percents) Assert.Contains(id, trade.PropsTable.Keys);
        }
    }

    [Fact]
    public void ResearchUnlocksByLevelAndReleasesFollowUpsOnce()
    {
        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();
        TReasearch_Modifier modifier = new TReasearch_Modifier();
        modifier.BuildAllPropertys(string.Empty);
        int marineHp = (int)EREASEARCH_UPGRADE.MARINE_HP;
        Assert.DoesNotContain(marineHp, modifier.AllUpProps);
        // Unlocking at level 2 adds MARINE_HP; after it is removed, a second unlock at the same
        // level must not add it again.
        modifier.UnlockUseLevel(2);
        Assert.Contains(marineHp, modifier.AllUpProps);
        modifier.AllUpProps.Remove(marineHp);
        modifier.UnlockUseLevel(2);
        Assert.DoesNotContain(marineHp, modifier.AllUpProps);

        // Troop limit +10 (Count 3) releases +15 on its first pick only.
        int troops = (int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT;
        int next = (int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT15;
        // Slot 0 holds -1, so removing through it takes no pick; three picks through slot 1 use up
        // TROOPS_UPPER_LIMIT's count of 3 and add TROOPS_UPPER_LIMIT15 exactly once.
        modifier.AllUplvlMap = new[] { -1, troops, -1 };
        modifier.TryRemove(0, troops);
        Assert.DoesNotContain(next, modifier.AllUpProps);
        for (int pick = 0; pick < 3; pick++) modifier.TryRemove(1, troops);
        Assert.Single(modifier.AllUpProps, next);
        Assert.DoesNotContain(troops, modifier.AllUpProps);

        // A shuffle fills three distinct slots from AllUpProps; when only one prop is left, the
        // other two slots become -1.
        modifier.ApplyShuffle();
        Assert.Equal(3, modifier.AllUplvlMap.Distinct().Count());
        Assert.All(modifier.AllUplvlMap, id => Assert.Contains(id, modifier.AllUpProps));
        modifier.AllUpProps.RemoveRange(1, modifier.AllUpProps.Count - 1);
        modifier.ApplyShuffle();
        Assert.Equal(new[] { modifier.AllUpProps[0], -1, -1 }, modifier.AllUplvlMap);
    }

    [Fact]
    public void TradeShufflePicksThreeDistinctTradesFromThePoolOfTheRating()
    {
        TTrade_DataTable trade = Singleton<TTrade_DataTable>.Instance;
        trade.LoadAllTable();
        TTrade_TRatings last = trade.RatingsTable[trade.RatingsTable.Count - 1];
        HashSet<int> pool = new HashSet<int>(trade.RatingsTable[0].Percents.Concat(last.Percents));
        TTrade_Modifier modifier = new TTrade_Modifier();
        modifier.BuildAllPropertys();
        HashSet<int> seen = new HashSet<int>();
        // 200 shuffles at the last rating must each give three distinct trades from the base and
        // last pools, and together cover every trade of the last rating.
        for (int run = 0; run < 200; run++)
        {
            modifier.ApplyShuffle(last.Rating);
            Assert.Equal(3, modifier.AllUplvlMap.Distinct().Count());
            Assert.All(modifier.AllUplvlMap, id => Assert.Contains(id, pool));
            seen.UnionWith(modifier.AllUplvlMap);
        }
        Assert.Superset(new HashSet<int>(last.Percents), seen);

        // A base row with two distinct percents fills two slots and the third keeps its pick.
        List<int> basePool = trade.RatingsTable[0].Percents;
        // The base row is given only two distinct IDs; ApplyShuffle(-1) fills the first two slots
        // with them and leaves slot 2 as it was, and the finally block restores the shared row.
        trade.RatingsTable[0].Percents = new List<int> { basePool[0], basePool[0], basePool[1], basePool[1] };
        try
        {
            int kept = modifier.AllUplvlMap[2];
            modifier.ApplyShuffle(-1);
            Assert.Equal(new HashSet<int> { basePool[0], basePool[1] }, new HashSet<int>(modifier.AllUplvlMap.Take(2)));
            Assert.Equal(kept, modifier.AllUplvlMap[2]);
        }
        finally
        {
            trade.RatingsTable[0].Percents = basePool;
        }
    }
}
