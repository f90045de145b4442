// Stand-in for UnityEngine.Time (Unity engine): a simulated clock that the host's frames advance.
namespace UnityEngine
{
    public static class Time
    {
        public static float frameDelta = 1f / 30f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This stub follows the simulated clock, unlike Unity, where this reads real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frameDelta;
            unscaledTime += frameDelta;
            deltaTime = frameDelta * timeScale;
            time += deltaTime;
        }
    }
}
