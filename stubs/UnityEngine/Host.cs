// Stand-in for the engine's player loop, scene loading, time, input, cursor and console. The host (the
// example or a test) registers scene builders, sets the input and runs frames through Host; the
// scripts see Unity's own static API. What a player would see or hear is printed, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Timer
        {
            public MonoBehaviour Owner;
            public double Due;
            public int Frame;
            public string Method;
            public IEnumerator Routine;
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<GameObject> s_ToDestroy = new List<GameObject>();
        internal static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double s_Time;
        static int s_Frame;
        internal static int? s_PendingScene;
        static bool s_Quiet;

        /// <summary>The builder of each scene index, run by SceneManager.LoadScene.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static TextWriter Output = Console.Out;

        /// <summary>The live objects of the loaded scenes, prefabs left out.</summary>
        public static IReadOnlyList<GameObject> Objects => s_Objects;

        internal static void Show(string line)
        {
            if (!s_Quiet) Output.WriteLine(line);
        }

        /// <summary>Takes an object and its children out of the scene: no lifecycle, never found, kept by loads.</summary>
        public static void MakePrefab(GameObject root)
        {
            root.m_Prefab = true;
            s_Objects.Remove(root);
            foreach (Transform child in root.transform.m_Children) MakePrefab(child.gameObject);
        }

        /// <summary>Destroys every object and clears time, input and pending work, without callbacks.</summary>
        public static void Clear()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_ToDestroy.Clear();
            s_Timers.Clear();
            Scenes.Clear();
            Physics.s_Touching.Clear();
            s_PendingScene = null;
            s_Time = 0;
            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Input.Clear();
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void RunFrame(float seconds)
        {
            s_Frame++;
            Time.deltaTime = seconds * Time.timeScale;
            s_Time += Time.deltaTime;
            Input.BeginFrame();
            Activate();
            foreach (MonoBehaviour mb in Running())
                if (!mb.m_Started) { mb.m_Started = true; Call(mb, "Start"); }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame here, with that frame's scaled
                // deltaTime, unlike Unity, which runs it on its own fixed timestep, zero or more
                // times per frame.
                foreach (MonoBehaviour mb in Running()) if (mb.m_Started) Call(mb, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour mb in Running()) if (mb.m_Started) Call(mb, "Update");
            RunTimers();
            FlushDestroys();
            if (s_PendingScene.HasValue) LoadScene(s_PendingScene.Value);
        }

        static List<MonoBehaviour> Behaviours() => s_Objects.SelectMany(o => o.m_Components.OfType<MonoBehaviour>()).ToList();

        static IEnumerable<MonoBehaviour> Running() => Behaviours().Where(mb => !mb.m_Destroyed && mb.m_OnEnabled && mb.isActiveAndEnabled);

        // Awake once and OnEnable for what became active, OnDisable for what went inactive.
        static void Activate()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                bool active = !mb.m_Destroyed && mb.gameObject.activeInHierarchy;
                if (active && !mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
                bool on = active && mb.enabled;
                if (on && !mb.m_OnEnabled) { mb.m_OnEnabled = true; Call(mb, "OnEnable"); }
                else if (!on && mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, "OnDisable"); }
            }
        }

        static void LoadScene(int index)
        {
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToList())
                if (!go.m_Destroyed && go.transform.parent is null && !go.m_Kept) DestroyNow(go);
            s_Quiet = true;
            try
            {
                if (Scenes.TryGetValue(index, out Action build)) build();
                else Debug.LogError("Scene " + index + " is not in the build");
                Activate();
                FlushDestroys();
            }
            finally { s_Quiet = false; }
            Show("scene " + index + " loaded");
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index);
        }

        static void FlushDestroys()
        {
            while (s_ToDestroy.Count > 0)
            {
                List<GameObject> list = s_ToDestroy.ToList();
                s_ToDestroy.Clear();
                foreach (GameObject go in list)
                    if (!go.m_Destroyed) { Show(go.name + " destroyed"); DestroyNow(go); }
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToList()) DestroyNow(child.gameObject);
            // Only OnDestroy is sent here, unlike Unity, which also sends OnDisable first to a
            // script that is enabled on an active object.
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList())
                if (mb.m_Awoken) Call(mb, "OnDestroy");
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.transform.parent?.m_Children.Remove(go.transform);
            s_Objects.Remove(go);
        }

        internal static void Schedule(MonoBehaviour owner, float delay, IEnumerator routine, string method)
        {
            s_Timers.Add(new Timer { Owner = owner, Due = s_Time + delay, Frame = s_Frame, Routine = routine, Method = method });
        }

        // Runs a coroutine up to its next yield; WaitForSeconds counts scaled time, anything else waits a frame.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(owner.GetType().Name + ": " + e.GetType().Name + ": " + e.Message); return; }
            if (more) Schedule(owner, routine.Current is WaitForSeconds w ? w.m_Seconds : 0f, routine, null);
        }

        static void RunTimers()
        {
            while (true)
            {
                Timer due = s_Timers.Where(t => t.Frame < s_Frame && s_Time + 1e-6 >= t.Due).OrderBy(t => t.Due).FirstOrDefault();
                if (due == null) break;
                s_Timers.Remove(due);
                if (due.Owner.m_Destroyed) continue;
                if (due.Routine == null) Call(due.Owner, due.Method);
                else if (due.Owner.gameObject.activeInHierarchy) Resume(due.Owner, due.Routine);
            }
        }

        // Calls a script's method by name, whatever its access; false when it has none.
        internal static bool Call(MonoBehaviour mb, string methodName, object arg = null)
        {
            MethodInfo method = FindMethod(mb.GetType(), methodName);
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length > 0)
            {
                Type type = parameters[0].ParameterType;
                args = new[] { arg == null || type.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, type) };
            }
            try { method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(mb.GetType().Name + "." + methodName + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return s_Methods[(type, name)] = found;
        }

        // Instantiate: the object, its children and its components' field values, with references
        // inside the original pointing into the clone.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every instance field is copied, private unserialized ones included. Only
                        // Object[] arrays get a fresh copy; lists and other reference fields stay
                        // shared with the original. Unity instead copies only serialized fields
                        // and gives the clone its own serialized lists.
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                        else if (value is Object[] array)
                        {
                            Array copy = (Array)array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                if (array[i] is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                            f.SetValue(c, copy);
                        }
                    }
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(parent is null ? source.name + "(Clone)" : source.name) { tag = source.tag, layer = source.layer, m_Active = source.m_Active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components.Skip(1)) map[c] = go.Attach(c.CloneComponent());
            foreach (Transform child in source.transform.m_Children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Output.WriteLine(message);
        public static void LogError(object message) => Host.Output.WriteLine("Error: " + message);
    }

    public enum KeyCode { F, R }

    /// <summary>The device: the host holds buttons, keys ("F") and mouse buttons ("Mouse0") and sets axes.</summary>
    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static HashSet<string> s_Now = new HashSet<string>(), s_Before = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static void Hold(string name, bool held)
        {
            if (held) s_Held.Add(name); else s_Held.Remove(name);
        }

        public static void SetAxis(string name, float value) => s_Axes[name] = value;

        internal static void Clear()
        {
            s_Held.Clear();
            s_Now.Clear();
            s_Before.Clear();
            s_Axes.Clear();
        }

        internal static void BeginFrame()
        {
            s_Before = s_Now;
            s_Now = new HashSet<string>(s_Held);
        }

        public static bool GetButtonDown(string buttonName) => s_Now.Contains(buttonName) && !s_Before.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_Now.Contains(buttonName) && s_Before.Contains(buttonName);
        public static bool GetKey(KeyCode key) => s_Now.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetKeyUp(KeyCode key) => GetButtonUp(key.ToString());
        public static bool GetMouseButtonDown(int button) => GetButtonDown("Mouse" + button);
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.s_PendingScene = sceneBuildIndex;
    }
}
