// Stand-in for UnityEngine.AudioType: the audio formats the code asks for.
namespace UnityEngine
{
    public enum AudioType
    {
        MPEG = 13,
        WAV = 20
    }
}
