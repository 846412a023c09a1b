// Stand-in for the WebGL speech detection plugin: what the app calls on a detection plugin.
namespace UnityWebGLSpeechDetection
{
    public interface ISpeechDetectionPlugin
    {
        bool IsAvailable();

        void SetLanguage(string language);

        void AddListenerOnDetectionResult(ProxySpeechDetectionPlugin.DelegateHandleDetectionResult listener);
    }
}
