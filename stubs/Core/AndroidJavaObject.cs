// Stand-in for the engine's Java bridge object: this host is a desktop player, so, as on any player
// without a Java runtime, creating one fails.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string Unavailable = "The Java bridge is not available on this platform";

        public AndroidJavaObject(string className, params object[] args)
        {
            throw new UnityException(Unavailable + " (class " + className + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new UnityException(Unavailable);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new UnityException(Unavailable);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new UnityException(Unavailable);
        }

        public void Call(string methodName, params object[] args)
        {
            throw new UnityException(Unavailable);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
