using System.Collections.Generic;
using UnityEngine;

/**
 * To save tech tree properties.
 */
public class TReasearch_TPropertys
{
    public int ID;
    public int Count;
    public int Firsted;
    public int LevelUnlocked;
    public int[] NextUnlocked;
    public int UnitID;
    public int UnitNums;

    public int MakeUnitID;
    public int MakeUnitNums;
    public string ICON;
    public string Name;
}

/// <summary>
/// 
/// Told percent of getting!
///
/// </summary>
public class TReasearch_TPercents
{
    public int Level;
    public List<int> Percents;
}
