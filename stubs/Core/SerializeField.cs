// Stand-in for the engine's SerializeField attribute: Instantiate copies fields that carry it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
