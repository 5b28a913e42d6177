// Stand-in for the Unity engine (UnityEngine): Time, advanced by the player loop each frame.
namespace UnityEngine
{
    /// <summary>
    /// Advance scales each frame's delta, floored at 0.001 seconds, into time.
    /// </summary>
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float realDelta)
        {
            deltaTime = System.Math.Max(realDelta, 0.001f) * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            time = 0f;
        }
    }
}
