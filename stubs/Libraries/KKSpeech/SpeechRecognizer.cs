// Stand-in for the KKSpeech plugin: the permission answer is what the host set (Authorized until
// it sets another; Engine.Reset brings Authorized back).
using StandIn;

namespace KKSpeech
{
    public static class SpeechRecognizer
    {
        private static AuthorizationStatus status = AuthorizationStatus.Authorized;

        static SpeechRecognizer()
        {
            Engine.OnReset += () => status = AuthorizationStatus.Authorized;
        }

        /// <summary>Host: what the device answers when the app asks for the permission.</summary>
        public static void SetAuthorizationStatus(AuthorizationStatus value)
        {
            status = value;
        }

        public static AuthorizationStatus GetAuthorizationStatus()
        {
            return status;
        }
    }
}
