/*
 * Keeps two trade tables, each read from a comma-separated TextAsset in Resources. LoadAllTable
 * parses both once and then sets IsLoaded. A missing asset is skipped without error, leaving that
 * table empty, and IsLoaded is still set. A non-numeric field throws FormatException out of
 * Convert.ToInt32.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class TTrade_DataTable : Singleton<TTrade_DataTable>
{
    public bool IsLoaded = false;
    public Dictionary<int, TTrade_TPropertys> PropsTable = new Dictionary<int, TTrade_TPropertys>();
    public List<TTrade_TRatings> RatingsTable = new List<TTrade_TRatings>();

    private char _separator = ',';
    private char _listSeparator = '|';

    private void parsePropTable()
    {
        TextAsset dataAsset = Resources.Load("TextAssets/TradeTree_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == dataAsset)
        {
            return;
        }
        string[] propArr;
        using (var sr = new StreamReader(new MemoryStream(dataAsset.bytes)))
        {
            // The first line is a header and is skipped. Each later line needs seven fields: ID,
            // unit ID, unit count, make unit ID, make unit count, icon and name.
            sr.ReadLine();
            string txtContent = sr.ReadToEnd();
            propArr = txtContent.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        for (int i = 0; i < propArr.Length; i++)
        {
            string propLine = propArr[i];
            if (string.IsNullOrEmpty(propLine))
            {
                continue;
            }
            TTrade_TPropertys property = new TTrade_TPropertys();
            string[] valueList = propLine.Split(_separator);
            property.ID = System.Convert.ToInt32(valueList[0]);
            property.UnitID = System.Convert.ToInt32(valueList[1]);
            property.UnitNums = System.Convert.ToInt32(valueList[2]);
            property.MakeUnitID = System.Convert.ToInt32(valueList[3]);
            property.MakeUnitNums = System.Convert.ToInt32(valueList[4]);
            property.ICON = valueList[5];
            property.Name = valueList[6];
            // Dictionary.Add throws ArgumentException if an ID appears twice.
            PropsTable.Add(property.ID, property);
        }
    }
    private void parseRatingTable()
    {
        TextAsset dataAsset = Resources.Load("TextAssets/TradeRating_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == dataAsset)
        {
            return;
        }
        string[] ratingLines;
        using (var sr = new StreamReader(new MemoryStream(dataAsset.bytes)))
        {
            // Unlike the property table, this file has no header line to skip.
            string txtContent = sr.ReadToEnd();
            ratingLines = txtContent.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        RatingsTable.Clear();
        for (int i = 0; i < ratingLines.Length; i++)
        {
            string ratingLine = ratingLines[i];
            if (string.IsNullOrEmpty(ratingLine))
            {
                continue;
            }
            TTrade_TRatings ratingEntry = new TTrade_TRatings();
            string[] valueList = ratingLine.Split(_separator);
            ratingEntry.Rating = System.Convert.ToInt32(valueList[0]);
            ratingEntry.Percents = new List<int>();
            // The second field holds integers separated by pipes; "3,10|20|70" gives Rating 3 and
            // Percents [10,20,70], and an empty field gives an empty list.
            if (0 < valueList[1].Length)
            {
                string[] valueArr = valueList[1].Split(_listSeparator);
                for (int k = 0; k < valueArr.Length; ++k)
                {
                    ratingEntry.Percents.Add(System.Convert.ToInt32(valueArr[k]));
                }
            }
            RatingsTable.Add(ratingEntry);
        }
    }

    public void LoadAllTable()
    {
        if (IsLoaded)
        {
            return;
        }
        parsePropTable();
        parseRatingTable();
        IsLoaded = true;
    }
}
