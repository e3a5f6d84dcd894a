// Stand-in for UnityEngine.Time: frame step, scaled/unscaled clocks, frame count, advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public class Time
    {
        internal static double timeD;
        internal static double unscaledD;
        internal static double realtimeD;
        internal static double levelLoadD;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float time { get { return (float)timeD; } }
        public static float fixedTime { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        public static float realtimeSinceStartup { get { return (float)realtimeD; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadD); } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            timeD += deltaTime;
            unscaledD += dt;
            realtimeD += dt;
        }

        internal static void MarkLevelLoad()
        {
            levelLoadD = timeD;
        }

        internal static void ResetClock()
        {
            timeD = 0;
            unscaledD = 0;
            realtimeD = 0;
            levelLoadD = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
