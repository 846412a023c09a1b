// Part of the engine stand-in: Invoke and InvokeRepeating by method name, on scaled time, and
// CancelInvoke of all of a behaviour's invokes.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    /// <summary>
    /// Holds the pending calls behind MonoBehaviour.Invoke, InvokeRepeating and CancelInvoke. There
    /// is no counterpart of Unity's CancelInvoke by method name.
    /// </summary>
    internal static class Invokes
    {
        private static readonly List<InvokeEntry> entries = new List<InvokeEntry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            // A repeat of -1 marks a one-shot Invoke here, and a rate of 0 is dropped with a
            // logged error. Unity's InvokeRepeating treats 0 as a single call and throws for other
            // rates up to 0.00001.
            if (repeat == 0f || (repeat > 0f && repeat < 1E-05f))
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            entries.Add(new InvokeEntry { owner = owner, method = method, at = Time.timeValue + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner)
        {
            foreach (InvokeEntry e in entries)
            {
                if (ReferenceEquals(e.owner, owner))
                {
                    e.cancelled = true;
                }
            }
        }

        internal static void Run()
        {
            foreach (InvokeEntry e in entries.ToArray())
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (!e.owner)
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.timeValue + 1E-06 < e.at)
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.at += e.repeat;
                }
                else
                {
                    e.cancelled = true;
                }
                MethodInfo m = Messages.Find(e.owner.GetType(), e.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Messages.Call(e.owner, m, null);
            }
            entries.RemoveAll(e => e.cancelled);
        }

        internal static void Reset()
        {
            entries.Clear();
        }
    }
}
