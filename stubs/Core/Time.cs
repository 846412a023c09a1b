// Stand-in for the engine's Time: advanced by Engine.Frame; scaled time stops at timeScale 0.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;
        internal static double unscaledTimeValue;
        private static float deltaTimeValue;
        private static float unscaledDeltaTimeValue;
        private static float timeScaleValue = 1f;
        private static int frameCountValue;

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeValue; }
        }

        public static float deltaTime
        {
            get { return deltaTimeValue; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledDeltaTimeValue; }
        }

        public static int frameCount
        {
            get { return frameCountValue; }
        }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            frameCountValue++;
            unscaledDeltaTimeValue = dt;
            unscaledTimeValue += dt;
            // Nothing caps this value; Unity limits deltaTime to Time.maximumDeltaTime, so a long
            // frame moves scaled time further here than in Unity.
            deltaTimeValue = dt * timeScaleValue;
            timeValue += deltaTimeValue;
        }

        internal static void Reset()
        {
            timeValue = 0;
            unscaledTimeValue = 0;
            deltaTimeValue = 0f;
            unscaledDeltaTimeValue = 0f;
            timeScaleValue = 1f;
            frameCountValue = 0;
        }
    }
}
