// Stand-in for UnityEngine.Time: frame step, scaled/unscaled clocks, frame count, advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public class Time
    {
        internal static double timeD;
        internal static double unscaledD;
        internal static double realtimeD;

        public static float deltaTime { get; private set; }
        /// <summary>
        /// Returns deltaTime unsmoothed, unlike Unity, which averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            timeD += deltaTime;
            unscaledD += dt;
            realtimeD += dt;
        }

        internal static void ResetClock()
        {
            timeD = 0;
            unscaledD = 0;
            realtimeD = 0;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
