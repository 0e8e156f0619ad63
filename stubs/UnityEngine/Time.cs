// Stand-in for UnityEngine.Time: follows the frames EngineLoop.Step runs.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        internal static void ResetTime()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Not capped by a maximum delta time as Unity's is.
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
        }
    }
}
