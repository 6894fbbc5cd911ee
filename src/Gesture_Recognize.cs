using UnityEngine;
using System.Collections.Generic;

// Skeleton: finished under issue 6.
public class Gesture_Recognize
{
    public class Result
    {
        public int ID = -1;
    }

    public Gesture_Recognize(List<Vector2> points, int id, string name)
    {
    }

    public List<Vector2> Resample(int n)
    {
        return new List<Vector2> { Vector2.zero };
    }

    public void Normalize()
    {
    }

    public Result Recognize(Gesture_Library library, bool flag)
    {
        return new Result();
    }
}
