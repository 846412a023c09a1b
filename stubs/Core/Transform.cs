// Stand-in for the engine's Transform: hierarchy (parent, ordered children) and a simple
// translate-rotate-scale chain for positions.
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get { return parentField; }
            // Unity's parent setter keeps the world position, but this goes through the
            // one-argument SetParent below, which keeps the local values instead.
            set { SetParent(value); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null)
                {
                    t = t.parentField;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentField == null ? World.RootIndex(go) : parentField.children.IndexOf(this);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        public void SetParent(Transform p)
        {
            // Unity's one-argument SetParent keeps the world pose (worldPositionStays is true);
            // this passes false, so the local position and rotation stay and the world pose moves
            // with the new parent.
            SetParent(p, false);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField)
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform its own descendant");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            SceneData scene = World.SceneOf(go);
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                go.scene = scene;
            }
            // Only position and rotation are carried over; Unity's worldPositionStays also adjusts
            // localScale to keep the world scale, which this stub leaves unchanged.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            World.Refresh(go);
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionValue : parentField.TransformPoint(localPositionValue); }
            set { localPositionValue = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationValue : parentField.rotation * localRotationValue; }
            set { localRotationValue = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotationValue * Vector3.Scale(point, localScaleValue) + localPositionValue;
            return parentField == null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentField == null ? point : parentField.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        private static float Divide(float value, float scale)
        {
            return scale == 0f ? 0f : value / scale;
        }

        internal virtual void CopyLocalFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
        }

        internal void ReplaceWith(Transform replacement)
        {
            replacement.go = go;
            replacement.CopyLocalFrom(this);
            replacement.parentField = parentField;
            if (parentField != null)
            {
                parentField.children[parentField.children.IndexOf(this)] = replacement;
            }
            foreach (Transform child in children)
            {
                child.parentField = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            parentField = null;
            go.components[go.components.IndexOf(this)] = replacement;
            go.transformField = replacement;
            destroyed = true;
        }
    }
}
