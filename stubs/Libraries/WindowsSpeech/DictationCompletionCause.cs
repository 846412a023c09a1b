// Stand-in for UnityEngine.Windows.Speech: why a dictation session ended (the causes the app reads).
namespace UnityEngine.Windows.Speech
{
    public enum DictationCompletionCause
    {
        AudioQualityFailure,
        NetworkFailure,
        MicrophoneUnavailable,
        UnknownError
    }
}
