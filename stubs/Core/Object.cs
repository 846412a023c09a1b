// Stand-in for the engine's Object: name, null-on-destroy comparisons, Instantiate, Destroy, lookups.
using System;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Object, there is no instance id here, and hash codes come from reference
    /// identity. There is also no DestroyImmediate, no delayed Destroy overload and no
    /// FindObjectsOfType.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.destroyed;
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                World.QueueDestroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component component)
            {
                go = component.gameObject;
            }
            if (go)
            {
                World.KeepAcrossLoads(go);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return World.FindObjectOfType(typeof(T)) as T;
        }

        /// <summary>
        /// This is a shallow MemberwiseClone, so reference fields such as lists stay shared with
        /// the original. Unity's Instantiate copies serialized fields into new instances instead.
        /// </summary>
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            copy.objectName = objectName + "(Clone)";
            return copy;
        }
    }
}
