// Stand-in for UnityEngine.Windows.Speech: why a dictation session ended.
namespace UnityEngine.Windows.Speech
{
    public enum DictationCompletionCause
    {
        Complete,
        AudioQualityFailure,
        Canceled,
        TimeoutExceeded,
        PauseLimitExceeded,
        NetworkFailure,
        MicrophoneUnavailable,
        UnknownError
    }
}
