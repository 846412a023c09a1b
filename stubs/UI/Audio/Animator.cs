// Stand-in for UnityEngine.Animator: no state machine runs; it remembers the triggers set since the
// last Rebind, and every trigger ever set, for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private readonly List<string> m_TriggerLog = new List<string>();

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            m_TriggerLog.Add(name);
        }

        /// <summary>
        /// Puts the animator back to its defaults: set triggers are cleared.
        /// </summary>
        public void Rebind()
        {
            m_Triggers.Clear();
        }

        /// <summary>
        /// For the host: whether the trigger was set since the last Rebind.
        /// </summary>
        public bool IsTriggerSet(string name)
        {
            return m_Triggers.Contains(name);
        }

        /// <summary>
        /// For the host: every SetTrigger call in order.
        /// </summary>
        public IReadOnlyList<string> triggerLog
        {
            get { return m_TriggerLog; }
        }
    }
}
