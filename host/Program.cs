// The start: does Unity's part (scenes, prefabs, the frame loop, input, the screen) and no more.
// dotnet run --project host [SCENE] [--prefs FILE], then commands one a line on standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "Loader", prefs = null;
        for (int i = 0; i < args.Length; i++)
        {
            if ("--prefs" == args[i] && i + 1 < args.Length) prefs = args[++i];
            else scene = args[i];
        }
        HostSession session = new HostSession(scene, prefs);
        string line;
        while (!session.Ended && null != (line = Console.ReadLine()))
        {
            session.Run(line);
        }
        session.Close();
        return 0;
    }
}
