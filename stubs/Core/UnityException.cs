// Stand-in for the engine's UnityException (thrown for out-of-range children and similar misuse).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
