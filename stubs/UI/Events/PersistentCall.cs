// Stand-in for UnityEngine.Events.PersistentCall: one listener wired in the Inspector, a method of a
// target object with at most one fixed int, string or bool argument. Serializable, so Instantiate
// copies it and points its target at the copy.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public int intArgument;
        public string stringArgument;
        public bool boolArgument;
    }
}
