// Stand-in for the engine's Component: a part of a GameObject, with lookups that go through it.
namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's Component members exist here. There is no GetComponents, tag,
    /// CompareTag or SendMessage, and no GetComponentInParent overload that takes includeInactive.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go == null ? null : go.transformField; }
        }

        internal override string GetName()
        {
            return go == null ? base.GetName() : go.name;
        }

        internal override void SetName(string value)
        {
            if (go == null)
            {
                base.SetName(value);
            }
            else
            {
                go.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>(false);
        }
    }
}
