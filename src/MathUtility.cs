using UnityEngine;
using System.Collections.Generic;

public static class MathUtility
{
    /// <summary>
    /// Index of the nearest of 8 directions around up, counted clockwise from forward (0); -1 for
    /// no direction.
    /// </summary>
    public static int GetDirection8(Vector3 dir, Vector3 forward, Vector3 up)
    {
        return getDirection(dir, forward, up, 8);
    }

    /// <summary>
    /// Index of the nearest of 4 directions around up, counted clockwise from forward (0).
    /// </summary>
    public static int GetDirection4(Vector3 dir, Vector3 forward, Vector3 up)
    {
        return getDirection(dir, forward, up, 4);
    }

    private static int getDirection(Vector3 dir, Vector3 forward, Vector3 up, int count)
    {
        Vector3 right = Vector3.Cross(up, forward);
        float x = Vector3.Dot(dir, right);
        float y = Vector3.Dot(dir, forward);
        if (0f == x && 0f == y)
        {
            return -1;
        }
        float angle = Mathf.Atan2(x, y) * Mathf.Rad2Deg;
        float step = 360f / count;
        int index = Mathf.RoundToInt(angle / step);
        return (index % count + count) % count;
    }

    /// <summary>
    /// The ground direction of an 8-direction index (0 is +z, clockwise); zero for no direction.
    /// </summary>
    public static Vector3 Direction2Vector(int index)
    {
        if (0 > index)
        {
            return Vector3.zero;
        }
        return Quaternion.Euler(0f, index * 45f, 0f) * Vector3.forward;
    }

    public static void RandomShuffle<T>(ref List<T> list)
    {
        for (int i = list.Count - 1; i > 0; --i)
        {
            int j = Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }

    /// <summary>
    /// The rectangle around the first nums points, on x and z.
    /// </summary>
    public static Rect GetBoundingRect(List<Vector3> points, int nums)
    {
        float xMin = points[0].x, xMax = xMin, zMin = points[0].z, zMax = zMin;
        for (int i = 1; i < nums; i++)
        {
            xMin = Mathf.Min(xMin, points[i].x);
            xMax = Mathf.Max(xMax, points[i].x);
            zMin = Mathf.Min(zMin, points[i].z);
            zMax = Mathf.Max(zMax, points[i].z);
        }
        return new Rect(xMin, zMin, xMax - xMin, zMax - zMin);
    }

    /// <summary>
    /// The number of decimal digits, e.g. 3 for 120 and 1 for 0.
    /// </summary>
    public static int CalcNumberCount(int value)
    {
        int count = 1;
        for (long v = System.Math.Abs((long)value); v >= 10; v /= 10)
        {
            count++;
        }
        return count;
    }
}
