// Stand-in for Unity's Debug: each log is a line on standard output; logged exceptions are
// counted (Engine.LoggedExceptions) so that a test can assert that none happened.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.LoggedExceptions++;
            Console.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>Editor drawing aids: they draw nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
