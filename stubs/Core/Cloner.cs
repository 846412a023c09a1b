// Part of the engine stand-in: Instantiate. Copies a GameObject hierarchy with its serialized state
// (public fields and [SerializeField] fields of supported types), pointing references into the copied
// hierarchy at the copies, then wakes the active copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                return (T)original.CloneAsset();
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy;
            World.Suspend();
            try
            {
                copy = CopyTree(source, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                Transform t = copy.transformField;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (placed)
                    {
                        t.position = position;
                        t.rotation = rotation;
                    }
                }
                else if (placed)
                {
                    t.localPositionValue = position;
                    t.localRotationValue = rotation;
                }
                else
                {
                    t.localPositionValue = source.transformField.position;
                    t.localRotationValue = source.transformField.rotation;
                }
            }
            finally
            {
                World.Resume();
            }
            World.Refresh(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = source.transformField is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            copy.activeFlag = source.activeFlag;
            copy.tag = source.tag;
            copy.transformField.CopyLocalFrom(source.transformField);
            map[source] = copy;
            map[source.transformField] = copy.transformField;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                {
                    ((Behaviour)clone).enabledFlag = b.enabledFlag;
                }
                copy.Attach(clone);
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
            }
            foreach (Transform child in source.transformField.children)
            {
                GameObject childCopy = CopyTree(child.go, map, pairs);
                childCopy.transformField.parentField = copy.transformField;
                copy.transformField.children.Add(childCopy.transformField);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                if (TryCopy(f.GetValue(source), f.FieldType, map, depth, out object value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (value == null)
            {
                return typeof(Object).IsAssignableFrom(type) || type == typeof(string) || NewEmpty(type, depth, out result);
            }
            if (value is Object reference)
            {
                result = map.TryGetValue(reference, out Object mapped) ? mapped : reference;
                return true;
            }
            Type actual = value.GetType();
            if (actual.IsPrimitive || actual.IsEnum || actual == typeof(string) || (actual.IsValueType && actual.Namespace == "UnityEngine"))
            {
                result = value;
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            if (value is Array array)
            {
                Type element = actual.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), element, map, depth + 1, out object item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            if (actual.IsGenericType && actual.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = actual.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(actual);
                foreach (object entry in (IList)value)
                {
                    copy.Add(TryCopy(entry, element, map, depth + 1, out object item) ? item : Default(element));
                }
                result = copy;
                return true;
            }
            if (IsPlainSerializable(actual))
            {
                // Builds the value's runtime type, so a derived object in a base-typed field stays
                // derived here, unlike Unity, which rebuilds the declared field type.
                object copy = NewInstance(actual);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        // As the engine's serializer does, a serialized array, list or plain class is never left null.
        internal static void FillDefaults(object target)
        {
            FillDefaults(target, 0);
        }

        private static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) == null && NewEmpty(f.FieldType, depth, out object value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static bool NewEmpty(Type type, int depth, out object result)
        {
            result = null;
            if (depth >= MaxDepth)
            {
                return false;
            }
            if (type.IsArray)
            {
                result = Array.CreateInstance(type.GetElementType(), 0);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                result = Activator.CreateInstance(type);
            }
            else if (IsPlainSerializable(type) && !type.IsValueType)
            {
                result = NewInstance(type);
                FillDefaults(result, depth + 1);
            }
            return result != null;
        }

        private static object NewInstance(Type type)
        {
            return type.IsValueType || type.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
        }

        private static object Default(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static bool IsPlainSerializable(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false)
                && !type.IsAbstract
                && !typeof(Delegate).IsAssignableFrom(type)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        private static bool IsSerializableType(Type type)
        {
            if (typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (type.IsArray)
            {
                // Arrays and lists whose elements are arrays or lists pass here, unlike Unity,
                // which does not serialize nested collections.
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            return type.Namespace == "UnityEngine" && type.IsValueType || IsPlainSerializable(type);
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            cached = fields.ToArray();
            fieldCache[type] = cached;
            return cached;
        }
    }
}
