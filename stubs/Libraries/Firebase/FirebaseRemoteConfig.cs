// Stand-in for Firebase Remote Config: no fetch; GetValue answers the values the host set with
// SetHostValue, and a key with no value reads as 0 or empty. Engine.Reset clears the values.
using System.Collections.Generic;
using StandIn;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static FirebaseRemoteConfig()
        {
            Engine.OnReset += () => values.Clear();
        }

        /// <summary>Host: the value the console would serve for key.</summary>
        public static void SetHostValue(string key, string value)
        {
            values[key] = value;
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            values.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }
}
