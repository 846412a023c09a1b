// Stand-in for the engine's GameObject: components, activation, tags and the static finders.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool dying;
        internal SceneData scene;
        internal Transform transformField;
        private string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.go = this;
            this.components.Add(transformField);
            World.Register(this);
            if (components != null)
            {
                foreach (Type type in components)
                {
                    if (type != typeof(RectTransform) && type != typeof(Transform))
                    {
                        AddComponent(type);
                    }
                }
            }
        }

        public Transform transform
        {
            get { return transformField; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagValue; }
            // Any tag string is stored here, unlike Unity, which throws for a tag not defined in
            // the project.
            set { tagValue = value ?? "Untagged"; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transformField; t != null; t = t.parentField)
                {
                    if (!t.go.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            World.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed)
            {
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformField is RectTransform))
                {
                    transformField.ReplaceWith(new RectTransform());
                }
                return transformField;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(component);
            Attach(component);
            World.RefreshComponent(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                World.RegisterBehaviour(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transformField.children)
            {
                CollectInChildren(child.go, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                if (includeInactive || t.go.activeInHierarchy)
                {
                    T found = t.go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return World.Find(name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return World.FindWithTag(tag);
        }
    }
}
