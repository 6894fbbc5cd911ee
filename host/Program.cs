// The start: does Unity's part (scenes, prefabs, the frame loop, input, the screen) and no more.
// Skeleton: finished under issue 7.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = 0 < args.Length ? args[0] : "Loader";
        Engine.LoadScene(scene);
        string line;
        while (null != (line = Console.ReadLine()))
        {
            if ("quit" == line.Trim()) break;
        }
        return 0;
    }
}
