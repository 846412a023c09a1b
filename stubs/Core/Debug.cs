// Stand-in for the engine's Debug log: writes to the console unless the host set Engine.Quiet.
using System;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Messages go to the process console, with "Warning: " and "Error: " prefixes and errors on
    /// standard error, and Engine.Quiet can silence them. Unity's Debug writes to its own log
    /// without these prefixes.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            if (!Engine.Quiet)
            {
                Console.WriteLine(Text(message));
            }
        }

        public static void LogWarning(object message)
        {
            if (!Engine.Quiet)
            {
                Console.WriteLine("Warning: " + Text(message));
            }
        }

        public static void LogError(object message)
        {
            if (!Engine.Quiet)
            {
                Console.Error.WriteLine("Error: " + Text(message));
            }
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
