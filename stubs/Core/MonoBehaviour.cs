// Stand-in for the engine's MonoBehaviour: coroutines and Invoke on top of Behaviour.
using System.Collections;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only these members exist; Unity also offers StopAllCoroutines, CancelInvoke by name and
    /// IsInvoking.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this);
        }
    }
}
