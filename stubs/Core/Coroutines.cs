// Part of the engine stand-in: runs coroutines. StartCoroutine runs to the first yield at once; later
// steps happen in the frame's coroutine phase (or its end-of-frame phase for WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static bool inEndPhase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                // Unity's StartCoroutine throws a NullReferenceException for a null routine; this
                // stub only logs and returns null.
                Debug.LogError("Coroutine routine is null");
                return null;
            }
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                }
            }
        }

        private static void Step(Coroutine c)
        {
            if (c.stepping)
            {
                return;
            }
            c.stepping = true;
            try
            {
                Advance(c);
            }
            finally
            {
                c.stepping = false;
            }
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    c.done = true;
                    Engine.Report(e);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        ResumeWaiters(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = yielded;
                c.waitFrame = Time.frameCount;
                if (yielded is WaitForSeconds seconds)
                {
                    c.waitUntil = Time.timeValue + seconds.seconds;
                }
                else if (yielded is WaitForEndOfFrame && inEndPhase)
                {
                    c.waitFrame = Time.frameCount + 1;
                }
                return;
            }
        }

        // A coroutine that yielded another one goes on in the frame that one finishes in.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.wait, finished) && Alive(c))
                {
                    Step(c);
                }
            }
        }

        private static bool Ready(Coroutine c)
        {
            object wait = c.wait;
            if (wait is WaitForEndOfFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.frameCount > c.waitFrame && Time.timeValue + 1E-06 >= c.waitUntil;
            }
            if (wait is YieldInstruction instruction)
            {
                return !instruction.KeepWaiting;
            }
            return Time.frameCount > c.waitFrame;
        }

        private static bool Alive(Coroutine c)
        {
            if (c.done)
            {
                return false;
            }
            if (!c.owner || !c.owner.gameObject.activeInHierarchy)
            {
                c.done = true;
                return false;
            }
            return true;
        }

        internal static void RunPhase()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (Alive(c) && Ready(c))
                {
                    Step(c);
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void RunEndOfFrame()
        {
            inEndPhase = true;
            try
            {
                foreach (Coroutine c in running.ToArray())
                {
                    if (Alive(c) && c.wait is WaitForEndOfFrame && Time.frameCount >= c.waitFrame)
                    {
                        Step(c);
                    }
                }
            }
            finally
            {
                inEndPhase = false;
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Reset()
        {
            foreach (Coroutine c in running)
            {
                c.done = true;
            }
            running.Clear();
            inEndPhase = false;
        }
    }
}
