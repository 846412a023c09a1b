// Stand-in for the Firebase Analytics SDK: an event as FirebaseAnalytics recorded it, for the
// host to check (values are string, long or double as given).
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class LoggedEvent
    {
        public readonly string Name;
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public LoggedEvent(string name)
        {
            Name = name;
        }
    }
}
