// Stand-in for the KKSpeech plugin: the microphone/speech permission states.
namespace KKSpeech
{
    public enum AuthorizationStatus
    {
        Authorized,
        Denied
    }
}
