// Stand-in for the Firebase Analytics SDK: nothing is sent; every event is recorded with its
// parameters in Logged, which the host reads and Engine.Reset clears.
using System.Collections.Generic;
using StandIn;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        private static readonly List<LoggedEvent> logged = new List<LoggedEvent>();

        static FirebaseAnalytics()
        {
            Engine.OnReset += () => logged.Clear();
        }

        /// <summary>Every event logged since the last Engine.Reset, oldest first.</summary>
        public static IReadOnlyList<LoggedEvent> Logged
        {
            get { return logged; }
        }

        public static void LogEvent(string name)
        {
            Record(name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            LoggedEvent e = Record(name);
            if (parameters != null)
            {
                foreach (Parameter p in parameters)
                {
                    e.Parameters[p.Name] = p.Value;
                }
            }
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Record(name).Parameters[parameterName] = parameterValue;
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Record(name).Parameters[parameterName] = parameterValue;
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Record(name).Parameters[parameterName] = parameterValue;
        }

        private static LoggedEvent Record(string name)
        {
            LoggedEvent e = new LoggedEvent(name);
            logged.Add(e);
            return e;
        }
    }
}
