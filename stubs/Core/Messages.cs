// Part of the engine stand-in: finds message methods (Awake, Start, Update, ...) by reflection on
// public and private methods of a behaviour's class and its bases, and calls them as the engine
// does, logging what they throw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = m.GetParameters();
                    // Apart from OnApplicationPause(bool), only parameterless methods match, so
                    // messages that Unity calls with an argument, such as
                    // OnApplicationFocus(bool), are never found here.
                    bool fits = parameters.Length == 0 || (name == "OnApplicationPause" && parameters.Length == 1 && parameters[0].ParameterType == typeof(bool));
                    if (fits)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static void Send(Behaviour target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return;
            }
            object[] actual = m.GetParameters().Length == 0 ? null : args;
            object result = Call(target, m, actual);
            if (result is IEnumerator routine && target is MonoBehaviour mono && target)
            {
                mono.StartCoroutine(routine);
            }
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException ?? e);
                return null;
            }
        }
    }
}
