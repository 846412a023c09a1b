// Stand-in for the UniTask library's player loop: every wait (delays, conditions, async operations,
// cancellation) is checked once per frame from StandIn.Engine.OnFrame, so each continuation runs
// inside a frame on the frame loop's thread. Engine.OnReset drops every pending wait.
using System;
using System.Collections.Generic;
using System.Threading;
using StandIn;

namespace Cysharp.Threading.Tasks
{
    internal static class UniTaskLoop
    {
        private static readonly List<Func<bool>> added = new List<Func<bool>>();
        private static readonly List<Func<bool>> running = new List<Func<bool>>();
        private static int resets;

        static UniTaskLoop()
        {
            Engine.OnFrame += Tick;
            Engine.OnReset += () =>
            {
                resets++;
                added.Clear();
                running.Clear();
            };
        }

        /// <summary>
        /// Checks <paramref name="isDone"/> once per frame, from the next frame on, and completes
        /// the promise when it returns true (or faults it when it throws); a cancelled token
        /// cancels the promise first.
        /// </summary>
        internal static void Poll(UniTaskPromise promise, Func<bool> isDone, CancellationToken token)
        {
            added.Add(() =>
            {
                if (promise.IsCompleted)
                {
                    return true;
                }
                if (token.IsCancellationRequested)
                {
                    promise.SetCanceled(token);
                    return true;
                }
                bool done;
                try
                {
                    done = isDone();
                }
                catch (Exception e)
                {
                    promise.SetException(e);
                    return true;
                }
                if (done)
                {
                    promise.SetResult();
                }
                return done;
            });
        }

        /// <summary>Runs <paramref name="check"/> once per frame until it returns true.</summary>
        internal static void Add(Func<bool> check)
        {
            added.Add(check);
        }

        private static void Tick()
        {
            running.AddRange(added);
            added.Clear();
            Func<bool>[] checks = running.ToArray();
            running.Clear();
            int generation = resets;
            foreach (Func<bool> check in checks)
            {
                // A reset from inside a continuation drops the rest of this frame's checks too.
                if (generation != resets)
                {
                    return;
                }
                bool done;
                try
                {
                    done = check();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    done = true;
                }
                if (!done)
                {
                    running.Add(check);
                }
            }
        }
    }
}
