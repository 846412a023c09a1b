// Part of the engine stand-in: one pending Invoke or InvokeRepeating call.
using UnityEngine;

namespace StandIn
{
    internal sealed class InvokeEntry
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double at;
        internal float repeat;
        internal bool cancelled;
    }
}
