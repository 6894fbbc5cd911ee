/*
 * Plain data holders for trade rows: one entry's IDs, unit counts and display strings, and a
 * rating paired with its percent list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TTrade_TPropertys
{
    public int ID;

    public int UnitID;
    public int UnitNums;

    public int MakeUnitID;
    public int MakeUnitNums;

    public string ICON;
    public string Name;

    public TTrade_TPropertys() { }
}

public class TTrade_TRatings
{
    public int Rating;
    public List<int> Percents;

    public TTrade_TRatings() { }
}
