/*
 * Keeps a per-instance working copy of the research table and draws random research offers from
 * it. BuildAllPropertys copies every row from TReasearch_DataTable, which must be loaded first. It
 * seeds the pool AllUpProps with rows flagged Firsted and files rows with a positive LevelUnlocked
 * by level in AllLevelUnlocked. UnlockUseLevel moves a level's list into the pool, ApplyShuffle
 * fills the fixed-size AllUplvlMap from the shuffled pool, and TryRemove consumes a chosen offer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TReasearch_Modifier
{
    /// <summary>
    /// Copies of the table rows, so Count and NextUnlocked are consumed here without changing the
    /// shared table.
    /// </summary>
    public Dictionary<int, TReasearch_TPropertys> AllProps;
    /// <summary>
    /// Indexed by level from 0 to MAX_LEVELS; a slot is null until a row needs it, and again once
    /// UnlockUseLevel drains it.
    /// </summary>
    public List<int>[] AllLevelUnlocked;

    /// <summary>
    /// Offer slots; ApplyShuffle writes -1 into slots the pool cannot fill.
    /// </summary>
    public int[]  AllUplvlMap;
    /// <summary>
    /// An ID can appear more than once, since nothing removes duplicates when IDs are added.
    /// </summary>
    public List<int> AllUpProps;

    public bool bShouldConstraint = true;   

    public TReasearch_Modifier() { }

    public void UnlockUseLevel(int Level)
    {
        // Levels above MAX_LEVELS share the last slot, as BuildAllPropertys files them.
        int slot = Mathf.Min(Level, GlobalConst.MAX_LEVELS);
        if (AllLevelUnlocked[slot] != null)
        {
            for (int i = 0; i < AllLevelUnlocked[slot].Count; i++)
            {
                AllUpProps.Add(AllLevelUnlocked[slot][i]);
            }

            AllLevelUnlocked[slot].Clear();
            // Nulling the slot makes a repeat call for the same level add nothing.
            AllLevelUnlocked[slot] = null;
        }
    }

    public void TryRemove(int index, int id)
    {
        // Acts only while slot index still holds id.
        if (AllUpProps.Count > 0 && id == AllUplvlMap[index])
        {
            if (0 < AllProps[id].Count)
            {
                AllProps[id].Count--;
            }
            if (AllProps[id].NextUnlocked != null)
            {
                for (int i = 0; i < AllProps[id].NextUnlocked.Length; i++)
                {
                    AllUpProps.Add(AllProps[id].NextUnlocked[i]);
                }

                // Follow-up IDs enter the pool on the first pick only, because the array is then
                // dropped.
                AllProps[id].NextUnlocked = null;
            }
            // With Count 2, the row stays after one pick and leaves on the second; List.Remove
            // drops only the first copy of id.
            if (AllProps[id].Count == 0)
            {
                AllUpProps.Remove(id);
            }
        }
    }

    public void ApplyCheat(int level)
    {
        if (0 < AllUpProps.Count)
        {
            if (level == 5 || level == 15)
            {
                // Random.Range(0, 2) returns 0 or 1, so this branch runs about half the time.
                if (1 <= UnityEngine.Random.Range(0, 2))
                {
                    int _id = (int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT;
                    if (0 < AllProps[_id].Count)
                    {
                        for (int i = 0; i < GlobalConst.MAX_REASEARCH; i++)
                        {
                            // The first slot below 100 is overwritten, and that includes empty -1
                            // slots.
                            if (AllUplvlMap[i] < 100)
                            {
                                AllUplvlMap[i] = _id;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public void ApplyShuffle()
    {
        MathUtility.RandomShuffle<int>(ref AllUpProps);
        // With 2 pooled IDs and MAX_REASEARCH of 3, slots 0 and 1 get IDs and slot 2 gets -1.
        int show = Mathf.Min(AllUpProps.Count, GlobalConst.MAX_REASEARCH);
        for (int i = 0; i < show; i++)
            AllUplvlMap[i] = AllUpProps[i];
        for (int i = show; i < GlobalConst.MAX_REASEARCH; i++)
            AllUplvlMap[i] = -1;
    }

    public void BuildAllPropertys(string key)
    {
        AllProps = new Dictionary<int, TReasearch_TPropertys>();
        // One extra element so index MAX_LEVELS itself is valid.
        AllLevelUnlocked = new List<int>[GlobalConst.MAX_LEVELS + 1];

        AllUplvlMap = new int[GlobalConst.MAX_REASEARCH];
        AllUpProps = new List<int>();

        // This stays empty unless TReasearch_DataTable.LoadAllTable has run.
        Dictionary<int, TReasearch_TPropertys> _all = Singleton<TReasearch_DataTable>.Instance.PropsTable;
        foreach (KeyValuePair<int, TReasearch_TPropertys> val in _all)
        {
            TReasearch_TPropertys copy = new TReasearch_TPropertys();

            copy.ID = val.Value.ID;
            copy.Count = val.Value.Count;

            copy.Firsted = val.Value.Firsted;
            if (0 < copy.Firsted)
            {
                AllUpProps.Add(copy.ID);
            }

            copy.LevelUnlocked = val.Value.LevelUnlocked;
            if (0 < copy.LevelUnlocked)
            {
                int slot = Mathf.Min(copy.LevelUnlocked, GlobalConst.MAX_LEVELS);
                if (AllLevelUnlocked[slot] == null)
                {
                    AllLevelUnlocked[slot] = new List<int>();
                }

                // Guards against filing the same ID twice in one level.
                if (!AllLevelUnlocked[slot].Contains(copy.ID))
                {
                    AllLevelUnlocked[slot].Add(copy.ID);
                }
            }

            copy.NextUnlocked = null;
            if (val.Value.NextUnlocked != null)
            {
                // Copied element by element, so this modifier does not share the table's array.
                copy.NextUnlocked = new int[val.Value.NextUnlocked.Length];
                for (int i = 0; i < copy.NextUnlocked.Length; i++)
                    copy.NextUnlocked[i] = val.Value.NextUnlocked[i];
            }

            copy.MakeUnitID = val.Value.MakeUnitID;
            copy.MakeUnitNums = val.Value.MakeUnitNums;

            copy.ICON = val.Value.ICON;

            AllProps.Add(copy.ID, copy);
        }

        if (bShouldConstraint)
        {
            // Without it, AllUplvlMap stays all zeros until ApplyShuffle is called.
            ApplyShuffle();
        }
    }
}
