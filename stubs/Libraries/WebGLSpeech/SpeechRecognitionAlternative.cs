// Stand-in for the WebGL speech detection plugin: one transcript the recognizer offers.
using System;

namespace UnityWebGLSpeechDetection
{
    [Serializable]
    public class SpeechRecognitionAlternative
    {
        public string transcript;
    }
}
