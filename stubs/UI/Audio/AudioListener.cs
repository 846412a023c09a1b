// Stand-in for UnityEngine.AudioListener: the global volume; StandIn.Engine.Reset sets it back to 1.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            StandIn.Engine.OnReset += () => volume = 1f;
        }

        public static float volume { get; set; } = 1f;
    }
}
