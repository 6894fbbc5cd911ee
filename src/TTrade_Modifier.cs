using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Builds a per-use copy of the property table and picks three distinct upgrade values from the
/// rating percent lists.
/// </summary>
public class TTrade_Modifier
{
    public Dictionary<int, TTrade_TPropertys> AllProps;
    public int[] AllUplvlMap;
    public List<int> AllBaseProps;
    protected List<int> AllPercents;
    /// <summary>
    /// Row 0 is always the base pool; a matching rating adds the percents of its own row.
    /// </summary>
    public void ApplyShuffle(int ratID)
    {
        var ratCount = Singleton<TTrade_DataTable>.Instance.RatingsTable.Count;
        var ratIndex = ratCount;
        for (var i = 0; i < ratCount; ++i)
        {
            if (ratID == Singleton<TTrade_DataTable>.Instance.RatingsTable[i].Rating)
            {
                ratIndex = i;
                break;
            }
        }
        // An unknown rating falls back to the base row only. RatingsTable must not be empty or
        // index 0 throws.
        if (ratIndex >= ratCount)
        {
            ratIndex = 0;
        }
        AllPercents.Clear();
        AllPercents.AddRange(Singleton<TTrade_DataTable>.Instance.RatingsTable[0].Percents);
        if (ratIndex != 0)
        {
            AllPercents.AddRange(Singleton<TTrade_DataTable>.Instance.RatingsTable[ratIndex].Percents);
        }
        // Needs more than three entries; each pick removes every copy of the chosen value so the
        // results differ, and slots past the last distinct value keep their earlier pick.
        if (GlobalConst.MAX_TRADE < AllPercents.Count)
        {
            for (var i = 0; i < GlobalConst.MAX_TRADE && 0 < AllPercents.Count; ++i)
            {
                MathUtility.RandomShuffle(ref AllPercents);
                var ratVal = AllPercents[0];
                AllUplvlMap[i] = ratVal;
                AllPercents.RemoveAll(ic => ratVal == ic);
            }
        }

    }
    /// <summary>
    /// Must run before ApplyShuffle, which relies on AllPercents and AllUplvlMap created here.
    /// </summary>
    public void BuildAllPropertys()
    {
        AllProps = new Dictionary<int, TTrade_TPropertys>();
        AllUplvlMap = new int[GlobalConst.MAX_TRADE];
        AllBaseProps = new List<int>();
        AllPercents = new List<int>();

        var sourceData = Singleton<TTrade_DataTable>.Instance.PropsTable;
        foreach (var pair in sourceData)
        {
            TTrade_TPropertys prop = new TTrade_TPropertys();
            prop.ID = pair.Value.ID;
            prop.MakeUnitID=pair.Value.MakeUnitID;
            prop.MakeUnitNums=pair.Value.MakeUnitNums;
            prop.ICON=pair.Value.ICON;
            AllProps.Add(prop.ID,prop);
        }
        ApplyShuffle(0);
    }
}
