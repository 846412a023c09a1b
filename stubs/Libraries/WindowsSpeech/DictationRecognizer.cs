// Stand-in for UnityEngine.Windows.Speech.DictationRecognizer: a device. Start puts it among the
// running recognizers; the host "says" words with the static Hypothesis and Result, which raise
// the events on every running recognizer. Stop and Dispose end a session as in Unity: Start does
// nothing once disposed, Dispose may be repeated, and a disposed recognizer reads as Stopped.
// The device never ends a session or fails by itself, so DictationComplete and DictationError
// are never raised.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Windows.Speech
{
    public sealed class DictationRecognizer : IDisposable
    {
        public delegate void DictationHypothesisDelegate(string text);

        public delegate void DictationResultDelegate(string text, ConfidenceLevel confidence);

        public delegate void DictationCompletedDelegate(DictationCompletionCause cause);

        public delegate void DictationErrorHandler(string error, int hresult);

        private static readonly List<DictationRecognizer> running = new List<DictationRecognizer>();

        private bool disposed;

        static DictationRecognizer()
        {
            Engine.OnReset += () => running.Clear();
        }

        public event DictationHypothesisDelegate DictationHypothesis;

        public event DictationResultDelegate DictationResult;

        public event DictationCompletedDelegate DictationComplete;

        public event DictationErrorHandler DictationError;

        /// <summary>Host: the recognizers now listening, oldest first.</summary>
        public static IReadOnlyList<DictationRecognizer> Running
        {
            get { return running; }
        }

        public SpeechSystemStatus Status { get; private set; }

        public void Start()
        {
            if (disposed || Status == SpeechSystemStatus.Running)
            {
                return;
            }
            Status = SpeechSystemStatus.Running;
            running.Add(this);
        }

        public void Stop()
        {
            if (Status != SpeechSystemStatus.Running)
            {
                return;
            }
            Status = SpeechSystemStatus.Stopped;
            running.Remove(this);
        }

        public void Dispose()
        {
            disposed = true;
            Status = SpeechSystemStatus.Stopped;
            running.Remove(this);
        }

        /// <summary>Host: every running recognizer hears text so far (a hypothesis).</summary>
        public static void Hypothesis(string text)
        {
            foreach (DictationRecognizer r in running.ToArray())
            {
                if (r.Status == SpeechSystemStatus.Running)
                {
                    r.DictationHypothesis?.Invoke(text);
                }
            }
        }

        /// <summary>Host: every running recognizer settles on text (a phrase's result).</summary>
        public static void Result(string text, ConfidenceLevel confidence)
        {
            foreach (DictationRecognizer r in running.ToArray())
            {
                if (r.Status == SpeechSystemStatus.Running)
                {
                    r.DictationResult?.Invoke(text, confidence);
                }
            }
        }
    }
}
