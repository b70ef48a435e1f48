// Stand-in for UnityEngine.GameObject (the Unity engine is not rebuilt): components, activation
// with the life-cycle messages Unity sends, Find and SendMessage. Its transform is always a
// RectTransform.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AttachComponent(new RectTransform());
            all.Add(this);
        }

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return activeSelfValue; } internal set { activeSelfValue = value; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue)
                    return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue || destroyed)
                return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was && !activeInHierarchy)
                Deactivate();
            else if (!was && activeInHierarchy)
                Activate();
        }

        // Awake (the first time), OnEnable and a pending Start for every enabled script, parents
        // before children, as Unity does when an object becomes active in the hierarchy.
        internal void Activate()
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && activeInHierarchy)
                {
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        mb.SendLifeCycle("Awake");
                    }
                    mb.SetLive(mb.enabled && activeInHierarchy);
                }
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue && activeInHierarchy)
                    child.gameObject.Activate();
        }

        // OnDisable for every enabled script and its coroutines stopped, down the hierarchy.
        internal void Deactivate()
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    mb.StopAllCoroutines();
                    mb.SetLive(false);
                }
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue)
                    child.gameObject.Deactivate();
        }

        internal T AttachComponent<T>(T component) where T : Component
        {
            component.gameObjectValue = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) == null)
                    AddComponent(require.type);
            var component = AttachComponent((Component)Activator.CreateInstance(type, true));
            if (component is MonoBehaviour mb && activeInHierarchy)
            {
                mb.awoken = true;
                mb.SendLifeCycle("Awake");
                mb.SetLive(mb.enabled && activeInHierarchy);
            }
            return component;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                mb.StopAllCoroutines();
                mb.SetLive(false);
                mb.SendLifeCycle("OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            if (activeInHierarchy)
                Deactivate();
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                    mb.SendLifeCycle("OnDestroy");
                c.destroyed = true;
            }
            destroyed = true;
            transform.SetParent(null, false);
            components.RemoveRange(1, components.Count - 1);
            all.Remove(this);
        }

        Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (var child in transform.children)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        public static GameObject Find(string name)
        {
            // The name is compared whole, so a path such as "a/b" matches only an object with
            // exactly that name; Unity's Find walks the hierarchy for such a path.
            return all.Find(go => go.name == name && go.activeInHierarchy);
        }

        // Calls the named method, public or private, on every component that has one; with none,
        // logs Unity's error. Unlike Unity's, it tells whether any component took the message.
        public bool SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var method = Component.FindMethod(c.GetType(), methodName, value == null ? 0 : 1)
                    ?? Component.FindMethod(c.GetType(), methodName, value == null ? 1 : 0);
                if (method == null)
                    continue;
                received = true;
                var args = method.GetParameters().Length == 0 ? null : new[] { value };
                try
                {
                    method.Invoke(c, args);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException);
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            return received;
        }
    }
}
