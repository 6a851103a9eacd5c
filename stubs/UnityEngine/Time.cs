// Stand-in for the Unity engine (UnityEngine): Time, advanced by the engine's frames (simulated, not the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0; frameCount = 0; timeScale = 1; }
        internal static void Step(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            // Advances with the stepped frame time rather than the real clock, unlike Unity, where
            // realtimeSinceStartup reads real elapsed time.
            realtimeSinceStartup += dt;
            timeSinceLevelLoad += deltaTime;
        }
    }
}
