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
        private List<UnityAction> m_Calls = new List<UnityAction>();

        private List<UnityAction> Calls
        {
            get
            {
                if (m_Calls == null)
                {
                    m_Calls = new List<UnityAction>();
                }
                return m_Calls;
            }
        }

        private List<PersistentCall> PersistentCalls
        {
            get
            {
                if (m_PersistentCalls == null)
                {
                    m_PersistentCalls = new List<PersistentCall>();
                }
                return m_PersistentCalls;
            }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.Remove(call);
        }

        /// <summary>
        /// Removes the listeners added from code; those wired in the Inspector stay.
        /// </summary>
        public void RemoveAllListeners()
        {
            Calls.Clear();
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

        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            Type argumentType = argument != null ? argument.GetType() : typeof(Object);
            Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Object, objectArgument = argument }, argumentType);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in PersistentCalls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                Call(call);
            }
            foreach (UnityAction call in Calls.ToArray())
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
            PersistentCalls.Add(call);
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
                case PersistentListenerMode.Object:
                    Object argument = call.objectArgument;
                    // A destroyed argument is passed as null.
                    arguments = new object[] { argument != null ? argument : null };
                    argumentType = argument != null ? argument.GetType() : typeof(Object);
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
        /// argument (argumentType null) or one argument the given type can be passed to; for a
        /// missing object argument (typeof(Object)) any object parameter fits.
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
                    if (argumentType != null && parameters.Length == 1 && Fits(parameters[0].ParameterType, argumentType))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private static bool Fits(Type parameterType, Type argumentType)
        {
            if (argumentType == typeof(Object))
            {
                return typeof(Object).IsAssignableFrom(parameterType);
            }
            return parameterType.IsAssignableFrom(argumentType);
        }
    }
}
