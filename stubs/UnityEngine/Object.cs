// Stand-in for the Unity engine (UnityEngine.Object): names, Unity's null test for destroyed
// objects, Instantiate, Destroy and DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool IsDestroyed
        {
            get { return destroyed; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Returns only the name, where Unity's Object.ToString adds the type in brackets after
            // it.
            return name;
        }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            // The clone takes the original's position but identity rotation, whereas Unity's
            // one-argument Instantiate keeps the original's rotation too.
            return Instantiate(original, source.transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Clones the whole GameObject tree. A component original returns the clone's matching
        /// component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (Object copy in map.Values)
            {
                if (copy is Component component && !(copy is Transform))
                {
                    RemapReferences(component, map);
                }
            }
            // The rotation argument is ignored here; Unity applies it to the clone's root.
            clone.transform.position = position;
            foreach (Object copy in map.Values)
            {
                if (copy is MonoBehaviour behaviour)
                {
                    Engine.Wake(behaviour);
                }
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.SetActiveSilently(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.SetParentRaw(parent);
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = clone.Attach(component.GetType());
                // Copies every public instance field by reference and nothing else, whereas Unity
                // copies serialized fields, including private ones marked SerializeField, and
                // leaves out public fields of types it cannot serialize.
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(copy, field.GetValue(component));
                }
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).SetEnabledSilently(behaviour.enabled);
                }
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        // References into the cloned tree point at the clone's own objects, as in Unity.
        private static void RemapReferences(Component component, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped))
                {
                    field.SetValue(component, mapped);
                }
            }
        }

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the hierarchy, whereas Unity's DontDestroyOnLoad only works on
            // root objects and warns when given anything else.
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }
}
