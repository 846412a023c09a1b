// Stand-in for the Facebook SDK: IsInitialized is what the host sets (false by default, as
// before FB.Init finishes); LogAppEvent records each event in Logged. Engine.Reset clears both.
using System.Collections.Generic;
using StandIn;

namespace Facebook.Unity
{
    public static class FB
    {
        private static readonly List<LoggedAppEvent> logged = new List<LoggedAppEvent>();

        static FB()
        {
            Engine.OnReset += () =>
            {
                logged.Clear();
                IsInitialized = false;
            };
        }

        public static bool IsInitialized { get; set; }

        /// <summary>Every app event logged since the last Engine.Reset, oldest first.</summary>
        public static IReadOnlyList<LoggedAppEvent> Logged
        {
            get { return logged; }
        }

        public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters = null)
        {
            logged.Add(new LoggedAppEvent(logEvent, parameters));
        }
    }
}
