// Stand-in for UnityEngine.Windows.Speech: the state of a recognizer.
namespace UnityEngine.Windows.Speech
{
    public enum SpeechSystemStatus
    {
        Stopped,
        Running
    }
}
