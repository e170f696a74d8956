// Stand-in for Unity's Time (engine not available here).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float delta;
        internal static double timeField, fixedTimeField;
        internal static bool inFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : delta; }
        }

        public static float time
        {
            get { return (float)(inFixed ? fixedTimeField : timeField); }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            // Unlike Unity, the delta is not capped by maximumDeltaTime.
            delta = realDelta * timeScale;
            timeField += delta;
        }

        internal static void Reset()
        {
            clock.Restart();
            delta = 0f;
            timeField = fixedTimeField = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
