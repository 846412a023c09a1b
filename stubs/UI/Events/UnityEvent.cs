// Stand-in for UnityEngine.Events.UnityEvent: listeners wired in the Inspector (persistent, copied by
// Instantiate, added by the host with AddPersistentListener) and listeners added from code (not
// copied). Invoke calls the persistent ones, then the others.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        /// <summary>
        /// Removes the listeners added from code; those wired in the Inspector stay.
        /// </summary>
        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        /// <summary>
        /// For the host: wires target.methodName() as the Inspector would.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Void }, null);
        }

        public void AddPersistentListener(Object target, string methodName, int argument)
        {
            Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Int, intArgument = argument }, typeof(int));
        }

        public void AddPersistentListener(Object target, string methodName, bool argument)
        {
            Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Bool, boolArgument = argument }, typeof(bool));
        }

        public void AddPersistentListener(Object target, string methodName, string argument)
        {
            Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.String, stringArgument = argument }, typeof(string));
        }

        public void Invoke()
        {
            // Every persistent call with a target runs here; Unity also checks each call's state
            // and skips those set to Off.
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                Call(call);
            }
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }

        private void Add(Object target, string methodName, PersistentCall call, Type argumentType)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (FindMethod(target.GetType(), methodName, argumentType) == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no method " + methodName + " taking " + (argumentType == null ? "no argument" : argumentType.Name));
            }
            call.target = target;
            call.methodName = methodName;
            m_PersistentCalls.Add(call);
        }

        private static void Call(PersistentCall call)
        {
            object[] arguments;
            Type argumentType;
            switch (call.mode)
            {
                case PersistentListenerMode.Int:
                    arguments = new object[] { call.intArgument };
                    argumentType = typeof(int);
                    break;
                case PersistentListenerMode.Bool:
                    arguments = new object[] { call.boolArgument };
                    argumentType = typeof(bool);
                    break;
                case PersistentListenerMode.String:
                    arguments = new object[] { call.stringArgument };
                    argumentType = typeof(string);
                    break;
                default:
                    arguments = new object[0];
                    argumentType = null;
                    break;
            }
            MethodInfo method = FindMethod(call.target.GetType(), call.methodName, argumentType);
            if (method == null)
            {
                Debug.LogError("UnityEvent: " + call.target.GetType().Name + " has no method " + call.methodName);
                return;
            }
            try
            {
                method.Invoke(call.target, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// A public or private instance method of the type or its bases with that name, taking no
        /// argument (argumentType null) or one argument the given type can be passed to.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string methodName, Type argumentType)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(MethodFlags))
                {
                    if (method.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (argumentType == null && parameters.Length == 0)
                    {
                        return method;
                    }
                    if (argumentType != null && parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(argumentType))
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
