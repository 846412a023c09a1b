// Stand-in for the Facebook SDK: an app event as FB.LogAppEvent recorded it, for the host to check.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class LoggedAppEvent
    {
        public readonly string Name;
        public readonly Dictionary<string, object> Parameters;

        public LoggedAppEvent(string name, Dictionary<string, object> parameters)
        {
            Name = name;
            Parameters = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
        }
    }
}
