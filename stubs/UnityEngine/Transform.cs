// Stand-in for the Unity engine (UnityEngine.Transform): hierarchy, position and scale, without
// rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // World position here ignores rotation: it is the parent's position plus the local
            // position scaled by the parent's lossyScale. In Unity the parent's rotation also
            // turns that offset.
            get { return parentTransform == null ? localPosition : parentTransform.position + Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parentTransform.position;
                Vector3 scale = parentTransform.lossyScale;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                bool wasActive = gameObject.activeInHierarchy;
                SetParentRaw(value);
                position = world;
                if (!wasActive && gameObject.activeInHierarchy)
                {
                    Engine.Activated(gameObject);
                }
            }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        internal void SetParentRaw(Transform value)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static float Divide(float value, float scale)
        {
            return scale == 0f ? value : value / scale;
        }
    }
}
