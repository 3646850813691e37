// Unity stand-in: Time, on simulated frame time (each frame advances by UnityPlayer.FrameDeltaTime, scaled by timeScale).
namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity's Time values on simulated frames: Advance adds one step, scaled by timeScale.
    /// Unlike in Unity, fixedTime and smoothDeltaTime just return time and deltaTime.
    /// </summary>
    public static class Time
    {
        internal static float levelLoadTime;
        static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedTime => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float smoothDeltaTime => deltaTime;
        public static float maximumDeltaTime { get; set; } = 0.333333f;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }

        internal static void Reset()
        {
            levelLoadTime = 0; scale = 1f; time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0;
        }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
    }
}
