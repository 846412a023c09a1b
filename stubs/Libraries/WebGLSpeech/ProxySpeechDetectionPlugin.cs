// Stand-in for the WebGL speech detection plugin: the scene component that stands for the
// browser's recognizer. The host adds it to a GameObject (GetInstance finds it once it woke),
// sets Available, and makes it hear words with Say.
using StandIn;

namespace UnityWebGLSpeechDetection
{
    public class ProxySpeechDetectionPlugin : BaseSpeechDetectionPlugin
    {
        private static ProxySpeechDetectionPlugin instance;

        /// <summary>Host: whether the browser's recognizer is ready (true by default).</summary>
        public bool Available = true;

        static ProxySpeechDetectionPlugin()
        {
            Engine.OnReset += () => instance = null;
        }

        public static ProxySpeechDetectionPlugin GetInstance()
        {
            // A destroyed plugin compares equal to null; give a real null to interface callers.
            return instance != null ? instance : null;
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public override bool IsAvailable()
        {
            return Available;
        }

        /// <summary>Host: the recognizer heard transcript; the listeners get one result with one alternative.</summary>
        public void Say(string transcript, bool isFinal)
        {
            SpeechRecognitionAlternative alternative = new SpeechRecognitionAlternative();
            alternative.transcript = transcript;
            SpeechRecognitionResult result = new SpeechRecognitionResult();
            result.isFinal = isFinal;
            result.alternatives = new[] { alternative };
            DetectionResult detectionResult = new DetectionResult();
            detectionResult.results = new[] { result };
            Deliver(detectionResult);
        }
    }
}
