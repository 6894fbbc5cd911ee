using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The gesture templates, one stroke a formation, read from TextAssets/Gesture_Tbl: a header,
/// then rows of "ID,Name,x y|x y|..." where ID is an EFORMATION value.
/// </summary>
public class Gesture_Library : Singleton<Gesture_Library>
{
    public List<Gesture_Recognize> Templates = new List<Gesture_Recognize>();

    /// <summary>
    /// Loads the templates again, replacing those of an earlier load; a missing asset leaves none.
    /// </summary>
    public void LoadLibrary()
    {
        Templates.Clear();

        TextAsset txt = Resources.Load("TextAssets/Gesture_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == txt)
            return;

        string[] lines = txt.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] values = lines[i].Split(',');
            var points = new List<Vector2>();
            foreach (string pair in values[2].Split('|'))
            {
                string[] xy = pair.Trim().Split(' ');
                points.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
            }

            var template = new Gesture_Recognize(points, Convert.ToInt32(values[0]), values[1]);
            template.Resample(Gesture_Recognize.NUM_POINTS);
            template.Normalize();
            Templates.Add(template);
        }
    }
}
