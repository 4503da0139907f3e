// Stand-in for the Unity engine: Time, moved on by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 30f;
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        static float levelLoadTime;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void ResetClock()
        {
            time = 0f;
            unscaledTime = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            levelLoadTime = 0f;
        }

        /// <summary>
        /// Every frame adds a fixed 1/30 s, and realtimeSinceStartup follows the same stepped
        /// clock. Unity measures the real time that passed.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            unscaledTime += FrameStep;
            deltaTime = FrameStep * scale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }
    }
}
