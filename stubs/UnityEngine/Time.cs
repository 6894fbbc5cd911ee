// Stand-in for Unity's Time: each frame is one fixed step of 0.02 s, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double exactTime;

        public static float time { get { return (float)exactTime; } }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Read-only here, taken from the host's frame time; in Unity, scripts may also set it.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frame)
        {
            frameCount++;
            deltaTime = frame * timeScale;
            exactTime += deltaTime;
        }

        internal static void Reset()
        {
            exactTime = 0;
            deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
