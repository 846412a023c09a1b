// Stand-in for the WebGL speech detection plugin: one detection event's results.
using System;

namespace UnityWebGLSpeechDetection
{
    [Serializable]
    public class DetectionResult
    {
        public SpeechRecognitionResult[] results;
    }
}
