// Stand-in for UnityEngine.AudioListener: the global volume and pause; StandIn.Engine.Reset sets
// them back to 1 and false. A paused listener holds every AudioSource where it is.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        private static bool s_Pause;

        static AudioListener()
        {
            StandIn.Engine.OnReset += () =>
            {
                s_Volume = 1f;
                s_Pause = false;
            };
        }

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }

        public static bool pause
        {
            get { return s_Pause; }
            set { s_Pause = value; }
        }
    }
}
