using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One stroke: a drawn gesture or a library template. Matching resamples both to the same number
/// of points spaced evenly along the stroke, scales them to a unit size around their centroid and
/// takes the mean distance between corresponding points.
/// </summary>
public class Gesture_Recognize
{
    /// <summary>Points a stroke is resampled to before it is compared.</summary>
    public const int NUM_POINTS = 64;
    /// <summary>Largest mean point distance, in unit sizes, that still counts as a match.</summary>
    public const float MAX_DISTANCE = 0.12f;

    public class Result
    {
        public int ID = -1;
        public string Name = string.Empty;
        public float Distance = float.MaxValue;

        public override string ToString()
        {
            if (0 > ID)
                return "Gesture: no match (nearest " + Name + ", distance " + Distance.ToString("F3") + ")";
            return "Gesture: " + Name + " (" + ID + "), distance " + Distance.ToString("F3");
        }
    }

    public int ID { get; private set; }
    public string Name { get; private set; }
    public List<Vector2> Points { get; private set; }

    public Gesture_Recognize(List<Vector2> points, int id, string name)
    {
        Points = new List<Vector2>(points);
        ID = id;
        Name = name;
    }

    /// <summary>
    /// Replaces the stroke by n points evenly spaced along it and returns a copy of them.
    /// </summary>
    public List<Vector2> Resample(int n)
    {
        float length = 0f;
        for (int i = 1; i < Points.Count; i++)
            length += Vector2.Distance(Points[i - 1], Points[i]);

        var newPoints = new List<Vector2>();
        newPoints.Add(Points[0]);
        if (0f < length)
        {
            float interval = length / (n - 1);
            float walked = 0f;
            Vector2 prev = Points[0];
            for (int i = 1; i < Points.Count && newPoints.Count < n; i++)
            {
                Vector2 next = Points[i];
                float d = Vector2.Distance(prev, next);
                // Several samples may fall on one long segment.
                while (0f < d && walked + d >= interval && newPoints.Count < n)
                {
                    prev = prev + (next - prev) * ((interval - walked) / d);
                    newPoints.Add(prev);
                    d = Vector2.Distance(prev, next);
                    walked = 0f;
                }
                walked += d;
                prev = next;
            }
        }
        // Rounding can leave the last sample short; a stroke without length is one point n times.
        while (newPoints.Count < n)
            newPoints.Add(Points[Points.Count - 1]);

        Points = newPoints;
        return new List<Vector2>(newPoints);
    }

    /// <summary>
    /// Moves the centroid to the origin and scales the larger side of the bounding box to 1,
    /// keeping the stroke's proportions.
    /// </summary>
    public void Normalize()
    {
        Vector2 min = Points[0], max = Points[0], sum = Vector2.zero;
        foreach (Vector2 p in Points)
        {
            min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
            max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            sum += p;
        }
        Vector2 centroid = sum / Points.Count;
        float size = Mathf.Max(max.x - min.x, max.y - min.y);
        float scale = 0f < size ? 1f / size : 1f;
        for (int i = 0; i < Points.Count; i++)
            Points[i] = (Points[i] - centroid) * scale;
    }

    /// <summary>
    /// The template nearest to this stroke; its ID is -1 when none lies within MAX_DISTANCE.
    /// With normalize true the stroke is resampled and normalised first; pass false when
    /// Resample(NUM_POINTS) and Normalize() have already been called.
    /// </summary>
    public Result Recognize(Gesture_Library library, bool normalize)
    {
        if (normalize)
        {
            Resample(NUM_POINTS);
            Normalize();
        }

        var result = new Result();
        foreach (Gesture_Recognize template in library.Templates)
        {
            float distance = PathDistance(template.Points);
            if (distance < result.Distance)
            {
                result.Distance = distance;
                result.ID = template.ID;
                result.Name = template.Name;
            }
        }
        if (result.Distance > MAX_DISTANCE)
            result.ID = -1;
        return result;
    }

    protected float PathDistance(List<Vector2> other)
    {
        int n = Mathf.Min(Points.Count, other.Count);
        float sum = 0f;
        for (int i = 0; i < n; i++)
            sum += Vector2.Distance(Points[i], other[i]);
        return sum / n;
    }
}
