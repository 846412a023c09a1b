// Stand-in for the WebGL speech detection plugin: the scene component that stands for the
// browser's recognizer. The host adds it to a GameObject (GetInstance finds it once it woke),
// sets Available, and makes it hear words with Say. It keeps the language and the listeners and
// hands each detection result to them in order (a listener that returns true has handled it, and
// later listeners don't get it).
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace UnityWebGLSpeechDetection
{
    public class ProxySpeechDetectionPlugin : MonoBehaviour, ISpeechDetectionPlugin
    {
        public delegate bool DelegateHandleDetectionResult(DetectionResult detectionResult);

        private static ProxySpeechDetectionPlugin instance;

        private readonly List<DelegateHandleDetectionResult> listeners = new List<DelegateHandleDetectionResult>();

        /// <summary>Host: whether the browser's recognizer is ready (true by default).</summary>
        public bool Available = true;

        static ProxySpeechDetectionPlugin()
        {
            Engine.OnReset += () => instance = null;
        }

        /// <summary>The language last set, e.g. "en-US".</summary>
        public string Language { get; private set; }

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

        public bool IsAvailable()
        {
            return Available;
        }

        public void SetLanguage(string language)
        {
            Language = language;
        }

        public void AddListenerOnDetectionResult(DelegateHandleDetectionResult listener)
        {
            if (listener != null)
            {
                listeners.Add(listener);
            }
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
            foreach (DelegateHandleDetectionResult listener in listeners.ToArray())
            {
                if (listener(detectionResult))
                {
                    break;
                }
            }
        }
    }
}
