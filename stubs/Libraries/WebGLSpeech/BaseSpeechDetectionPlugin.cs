// Stand-in for the WebGL speech detection plugin: the base component that keeps the language and
// the listeners and hands each detection result to them in order (a listener that returns true
// has handled it, and later listeners don't get it).
using System.Collections.Generic;
using UnityEngine;

namespace UnityWebGLSpeechDetection
{
    public abstract class BaseSpeechDetectionPlugin : MonoBehaviour, ISpeechDetectionPlugin
    {
        public delegate bool DelegateHandleDetectionResult(DetectionResult detectionResult);

        private readonly List<DelegateHandleDetectionResult> listeners = new List<DelegateHandleDetectionResult>();

        /// <summary>The language last set, e.g. "en-US".</summary>
        public string Language { get; private set; }

        public abstract bool IsAvailable();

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

        protected void Deliver(DetectionResult detectionResult)
        {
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
