// Stand-in for the Unity engine's player loop. It is not a Unity API: it is what host/ and the tests
// use to drive the scripts as Unity does (scenes, frames, messages, coroutines, keys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static string pendingLevel;
        private static bool building;

        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string loadedLevelName = string.Empty;
        internal static float time;
        private static int frame;

        /// <summary>
        /// Set by Application.Quit; the host ends when it sees it.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// How many scenes have been loaded.
        /// </summary>
        public static int levelLoads { get; private set; }

        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Coroutines that have not finished yet.
        /// </summary>
        public static int runningCoroutines
        {
            get { return coroutines.FindAll(c => !c.done).Count; }
        }

        /// <summary>
        /// Drops every object, scene and coroutine, and reads PlayerPrefs from the given file.
        /// </summary>
        public static void Reset(string playerPrefsPath)
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyTree(go);
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            pendingKeys.Clear();
            keysDown.Clear();
            pendingLevel = null;
            loadedLevelName = string.Empty;
            time = 0f;
            frame = 0;
            quitRequested = false;
            Social.Clear();
            PlayerPrefs.Load(playerPrefsPath);
        }

        /// <summary>
        /// Registers a scene builder; the build index is the order of registration.
        /// </summary>
        public static void AddScene(string name, Action builder)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, builder));
        }

        /// <summary>
        /// An object outside every scene: it gets no messages and no tag search finds it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>
        /// Input.GetKeyDown reports the key during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        public static void Frame()
        {
            frame++;
            // Game time moves on by a fixed 1/30 s each frame, unlike Unity, where the step is the
            // real time the frame took.
            time += frameTime;
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (!(component is MonoBehaviour behaviour) || !behaviour.awoken || !behaviour.enabled || behaviour.IsDestroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start", null);
                        if (!behaviour.enabled || !go.activeInHierarchy)
                        {
                            continue;
                        }
                    }
                    Send(behaviour, "Update", null);
                }
            }
            foreach (Coroutine routine in coroutines.ToArray())
            {
                if (routine.done)
                {
                    continue;
                }
                if (routine.owner.IsDestroyed || !routine.owner.gameObject.activeInHierarchy)
                {
                    routine.done = true;
                }
                else if (IsReady(routine))
                {
                    Step(routine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadNow(level);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void LoadLevel(string name)
        {
            pendingLevel = name;
        }

        private static void LoadNow(string level)
        {
            int index = scenes.FindIndex(s => s.Key == level);
            if (index < 0)
            {
                Debug.LogError("Scene '" + level + "' is not in the build");
                return;
            }
            var survivors = new List<GameObject>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    if (go.keepOnLoad)
                    {
                        survivors.Add(go);
                    }
                    else
                    {
                        DestroyTree(go);
                    }
                }
            }
            loadedLevelName = level;
            levelLoads++;
            building = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && go.activeInHierarchy)
                    {
                        WakeNow(behaviour);
                    }
                }
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (survivors.Contains(go.transform.root.gameObject))
                {
                    // Only objects under a root that survived the load get OnLevelWasLoaded here.
                    // Unity also sends it to the scripts of the newly loaded scene.
                    go.SendMessage("OnLevelWasLoaded", index);
                }
            }
        }

        /// <summary>
        /// Wakes a new component at once, unless a scene is being built (then the whole scene wakes
        /// after its builder) or its object is inactive (then it wakes on activation).
        /// </summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!building && !behaviour.gameObject.isPrefab && behaviour.gameObject.activeInHierarchy)
            {
                WakeNow(behaviour);
            }
        }

        private static void WakeNow(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.IsDestroyed)
            {
                return;
            }
            behaviour.awoken = true;
            Send(behaviour, "Awake", null);
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Send(behaviour, "OnEnable", null);
            }
        }

        internal static void Activated(GameObject go)
        {
            if (building || go.isPrefab)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && go.activeInHierarchy)
                {
                    if (!behaviour.awoken)
                    {
                        WakeNow(behaviour);
                    }
                    else if (behaviour.enabled)
                    {
                        Send(behaviour, "OnEnable", null);
                    }
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Activated(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Calls the named method, whatever its access, as Unity sends messages; an exception is
        /// logged and the caller goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string name, object arg)
        {
            if (behaviour.IsDestroyed)
            {
                return;
            }
            MethodInfo method = FindMessage(behaviour.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (messages.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == owner)
                {
                    coroutine.done = true;
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            if (coroutine.waitingOn is WaitForSeconds)
            {
                return time >= coroutine.resumeAt - 0.0001f;
            }
            if (coroutine.waitingOn is Coroutine inner)
            {
                return inner.done;
            }
            return frame > coroutine.yieldFrame;
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogError(e);
                return;
            }
            coroutine.waitingOn = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            if (coroutine.waitingOn is WaitForSeconds wait)
            {
                coroutine.resumeAt = time + wait.seconds;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                DestroyTree(go);
            }
            else if (obj is Component component && !component.IsDestroyed)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        /// <summary>
        /// Destroyed objects and their components are only marked and removed here, with no
        /// OnDisable or OnDestroy sent. Unity calls both on the scripts it destroys.
        /// </summary>
        private static void DestroyTree(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform)
            {
                DestroyTree(child.gameObject);
            }
            go.transform.SetParentRaw(null);
            go.destroyed = true;
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            objects.Remove(go);
        }
    }
}
