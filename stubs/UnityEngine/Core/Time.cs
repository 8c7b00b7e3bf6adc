// Stand-in for the Unity engine (UnityEngine.Time): a fixed step of 1/30 s a frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled;
        public static int frameCount { get; private set; }
        public static float time => (float)scaled;
        /// <summary>
        /// This advances by the fixed frame time on each Advance, not by the wall clock as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance()
        {
            frameCount++;
            scaled += Engine.FrameTime * timeScale;
            unscaled += Engine.FrameTime;
        }
        internal static void Reset()
        {
            scaled = unscaled = 0; frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
