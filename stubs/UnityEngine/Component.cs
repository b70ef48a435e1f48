// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (the Unity engine is not
// rebuilt): life-cycle messages found by name on the class and its base classes, public or
// private, and coroutines resumed by the engine frame (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string tag) { return gameObjectValue.CompareTag(tag); }
        public void SendMessage(string methodName, object value = null) { gameObjectValue.SendMessage(methodName, value); }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A method by name and parameter count on the type or its base classes, public or private.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out var found))
            {
                for (var t = type; t != null && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == parameters)
                            found = m;
                methods[key] = found;
            }
            return found;
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue)
                    return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken)
                    mb.SetLive(value && gameObject.activeInHierarchy);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // OnEnable when the script becomes live (enabled and active in the hierarchy), OnDisable
        // when it stops being so; each is sent once per change.
        internal void SetLive(bool value)
        {
            if (value == live)
                return;
            live = value;
            SendLifeCycle(value ? "OnEnable" : "OnDisable");
        }

        // Runs a life-cycle method if the script has one; an exception is logged, as Unity does.
        internal void SendLifeCycle(string name)
        {
            var method = FindMethod(GetType(), name, 0);
            if (method == null)
                return;
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            // Only a method with no parameters is found here, so a named coroutine that takes an
            // argument is not started; Unity also has a StartCoroutine overload that passes one
            // argument to the named method.
            return StartCoroutine((IEnumerator)FindMethod(GetType(), methodName, 0).Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            coroutines.Add(co);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.ToArray())
                if (co.methodName == methodName)
                    co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray())
                co.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: a yield of null or any value waits a frame, WaitForSeconds waits game
    // time, a WWW waits until its request is done.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        object waitingFor;
        int yieldedFrame;
        double yieldedTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal bool Ready
        {
            get
            {
                if (done || Time.frameCount <= yieldedFrame)
                    return false;
                if (waitingFor is WaitForSeconds wait)
                    return Time.timeAsDouble - yieldedTime >= wait.seconds - 1e-6;
                if (waitingFor is WWW www)
                    return www.isDone;
                // A yielded Coroutine is not waited for here: it resumes the caller after one
                // frame like any other value, unlike Unity, which resumes only once the nested
                // coroutine has finished.
                return true;
            }
        }

        internal void Step()
        {
            try
            {
                if (routine.MoveNext())
                {
                    waitingFor = routine.Current;
                    yieldedFrame = Time.frameCount;
                    yieldedTime = Time.timeAsDouble;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            Stop();
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    /// <summary>
    /// Only one required type per attribute is taken here; Unity's RequireComponent also has
    /// constructors taking two or three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
