// Stand-in for UnityEngine.Object (the Unity engine is not rebuilt): names, instance ids,
// Destroy at the end of the frame or after a delay, and Instantiate cloning a whole hierarchy
// with its components' serialized fields. A destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] readonly int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        /// <summary>
        /// Only references are compared, so a destroyed object's Equals(null) is false here, though
        /// == null is true; in Unity, Equals also treats a destroyed object as null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null)
                EngineLoop.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c && !c.destroyed)
                c.gameObject.RemoveComponent(c);
            else if (obj != null)
                obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var t = Source(original).transform;
            return Clone(original, null, t.position, t.rotation, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var t = Source(original).transform;
            return Clone(original, parent, t.localPosition, t.localRotation, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, position, rotation, true);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, position, rotation, true);
        }

        static GameObject Source(Object original)
        {
            return original as GameObject ?? ((Component)original).gameObject;
        }

        static T Clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation, bool world) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = Source(original);
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            root.transform.SetParent(parent, false);
            if (world)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            else
            {
                root.transform.localPosition = position;
                root.transform.localRotation = rotation;
            }
            root.activeSelf = source.activeSelf;
            if (root.activeInHierarchy)
                root.Activate();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelf = false;
            go.tag = source.tag;
            map[source] = go;
            var from = source.transform;
            var to = (RectTransform)go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = ((RectTransform)from).sizeDelta;
            foreach (var c in source.components)
                if (!(c is Transform))
                    map[c] = go.AttachComponent((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from.children)
            {
                var clone = CloneTree(child.gameObject, map);
                clone.activeSelf = child.gameObject.activeSelf;
                clone.transform.SetParent(to, false);
            }
            return go;
        }

        // Copies what Unity serializes: public fields (and the stand-in's own component state) of
        // serializable types; arrays, lists and [Serializable] classes are copied, never shared,
        // and references into the cloned hierarchy point at the clones.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A private field of a game script is never copied here, whatever its
                    // attributes; Unity also copies private fields marked [SerializeField].
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || !(f.IsPublic || type.Assembly == typeof(Object).Assembly) || !Serializable(f.FieldType))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
                return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine") || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null array, list or [Serializable] class field stays null in the clone; Unity's
            // serializer gives the clone an empty array, an empty list or a new instance instead.
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out var clone) ? clone : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            var instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
