/*
 * Loads the two research tables from CSV text assets under Resources into a shared singleton:
 * property rows keyed by ID, and a list of per-level percent rows. LoadAllTable runs both parsers
 * once, guarded by IsLoaded. Fields are split on commas and list fields on pipes.
 * TReasearch_Modifier later copies rows out of PropsTable.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

public class TReasearch_DataTable : Singleton<TReasearch_DataTable>
{
    /// <summary>
    /// Set after both parsers run, even if an asset was missing and its table stayed empty.
    /// </summary>
    public bool IsLoaded = false;

    /// <summary>
    /// Duplicate IDs in the asset make Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, TReasearch_TPropertys> PropsTable = new Dictionary<int, TReasearch_TPropertys>();
    public List<TReasearch_TPercents> PercentsTable = new List<TReasearch_TPercents>();

    char _separator = ',';
    char _listSeparator = '|';

    public TReasearch_DataTable() { }

    void parsePropTable()
    {
        TextAsset _textAsset = Resources.Load("TextAssets/ReasearchTree_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == _textAsset)
        {
            return;
        }

        string[] _strLines = null;
        MemoryStream memStream = new MemoryStream(_textAsset.bytes);
        using (StreamReader streamReader = new StreamReader(memStream))
        {
            // The first line of this asset is skipped as a header; the percent table skips none.
            streamReader.ReadLine();
            string content = streamReader.ReadToEnd();
            // RemoveEmptyEntries drops blank lines and the extra piece left by CRLF endings.
            _strLines = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        for (int i = 0; i < _strLines.Length; i++)
        {
            string strLine = _strLines[i];
            if (string.IsNullOrEmpty(strLine))
            {
                continue;
            }

            TReasearch_TPropertys row = new TReasearch_TPropertys();

            // Column order is ID, Count, Firsted, LevelUnlocked, NextUnlocked, ICON, Name; a
            // non-numeric value in the numeric columns makes Convert.ToInt32 throw.
            string[] fields = strLine.Split(new char[] {_separator});
            
            row.ID = Convert.ToInt32(fields[0]);
            row.Count = Convert.ToInt32(fields[1]);
            row.Firsted = Convert.ToInt32(fields[2]);
            row.LevelUnlocked = Convert.ToInt32(fields[3]);

            row.NextUnlocked = null;
            // An empty field leaves NextUnlocked null, while "3|7" gives {3, 7}.
            if (0 < fields[4].Length)
            {
                string[] nextUnlockeds = fields[4].Split(new char[] { _listSeparator });
                row.NextUnlocked = new int[nextUnlockeds.Length];
                for (int k = 0; k < nextUnlockeds.Length; k++)
                {
                    row.NextUnlocked[k] = Convert.ToInt32(nextUnlockeds[k]);
                }
            }

            row.ICON = fields[5];
            row.Name = fields[6];

            PropsTable.Add(row.ID, row);
        }
    }

    void parsePercentTable()
    {
        TextAsset _textAsset = Resources.Load("TextAssets/ReasearchPercent_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == _textAsset)
        {
            return;
        }

        string[] _strLines = null;
        MemoryStream memStream = new MemoryStream(_textAsset.bytes);
        using (StreamReader streamReader = new StreamReader(memStream))
        {
            string content = streamReader.ReadToEnd();
            _strLines = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // Cleared here, unlike PropsTable, which relies on the IsLoaded guard against a second
        // fill.
        PercentsTable.Clear();
        for (int i = 0; i < _strLines.Length; i++)
        {
            string strLine = _strLines[i];
            if (string.IsNullOrEmpty(strLine))
            {
                continue;
            }

            TReasearch_TPercents row = new TReasearch_TPercents();

            string[] fields = strLine.Split(new char[] { _separator });

            // Each line is Level, then a pipe list of percents, so "2,10|20" gives Level 2 with
            // Percents [10, 20].
            row.Level = Convert.ToInt32(fields[0]);

            // An empty second field gives an empty list, never null.
            row.Percents = new List<int>();
            if (0 < fields[1].Length)
            {
                string[] percentStrings = fields[1].Split(new char[] { _listSeparator });
                for(int k = 0; k < percentStrings.Length; k++)
                {
                    row.Percents.Add(Convert.ToInt32(percentStrings[k]));
                }
            }

            PercentsTable.Add(row);
        }
    }

    public void LoadAllTable()
    {
        if (!IsLoaded)
        {
            parsePropTable();
            parsePercentTable();

            IsLoaded = true;
        }
    }
}
