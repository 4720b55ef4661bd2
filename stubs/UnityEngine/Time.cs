// Stand-in for the Unity engine's UnityEngine.Time (not the real engine): simulated time that Engine
// advances by one step a frame; timeScale scales time and deltaTime, not the unscaled clock.
namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        internal static int frameCount { get; set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }
}
