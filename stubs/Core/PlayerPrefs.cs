// Stand-in for the engine's PlayerPrefs: kept in memory until Engine.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }
}
