// Stand-in for the WebGL speech detection plugin: one recognition result (interim or final) and
// its alternative transcripts.
using System;

namespace UnityWebGLSpeechDetection
{
    [Serializable]
    public class SpeechRecognitionResult
    {
        public SpeechRecognitionAlternative[] alternatives;
        public bool isFinal;
    }
}
