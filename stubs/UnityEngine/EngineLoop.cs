// Not part of Unity's API: the host's hook into the engine stand-in. One call runs one frame
// the way Unity orders it: Start for scripts that have not started, Update, coroutines, tweens,
// queued Java SDK messages, then the destroys and scene load that were asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static int levelToLoad = -1;
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

        /// <summary>Builds the scene of a level; Application.LoadLevel calls it after clearing the old one.</summary>
        public static System.Action<int> SceneBuilder;

        /// <summary>A key pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysPressed.Add(key); }

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.timeAsDouble += Time.deltaTime;
            Input.down.UnionWith(keysPressed);
            keysPressed.Clear();

            var objects = GameObject.all.ToArray();
            foreach (var go in objects)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        mb.SendLifeCycle("Start");
                    }
            foreach (var go in objects)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
                        mb.SendLifeCycle("Update");

            foreach (var co in coroutines.ToArray())
                if (co.Ready)
                    co.Step();
            coroutines.RemoveAll(co => co.done);

            DG.Tweening.DOTween.Tick(Time.deltaTime);
            AndroidJavaObject.Tick();

            foreach (var pending in pendingDestroy.ToArray())
            {
                if (pending.Value > Time.timeAsDouble + 1e-6)
                    continue;
                pendingDestroy.Remove(pending);
                Object.DestroyImmediate(pending.Key);
            }
            Input.down.Clear();
            if (levelToLoad >= 0)
            {
                int level = levelToLoad;
                levelToLoad = -1;
                LoadLevel(level);
            }
        }

        /// <summary>Destroys every object, then builds the level's scene through SceneBuilder.</summary>
        public static void LoadLevel(int level)
        {
            foreach (var go in GameObject.all.ToArray())
                if (go.transform.parent == null)
                    Object.DestroyImmediate(go);
            pendingDestroy.Clear();
            AndroidJavaObject.Clear();
            Application.loadedLevel = level;
            SceneBuilder?.Invoke(level);
        }
    }
}
