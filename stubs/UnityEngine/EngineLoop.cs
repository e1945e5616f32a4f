// Stands in for the Unity engine: the player loop (host API), object registry and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host API (not Unity's): runs frames and resets the engine.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly object NoValue = new object();

        private const BindingFlags AnyInstance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Raised by Reset after every object is destroyed; stand-ins with static state clear it.</summary>
        public static event Action Resetting;

        /// <summary>
        /// One frame: time; trigger enter/exit; Start then Update; coroutines on null, nested and seconds;
        /// OnAnimatorMove; coroutines on WaitForEndOfFrame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Physics.StepTriggers();
            MonoBehaviour[] behaviours = s_behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started || !Runs(b)) continue;
                b.m_started = true;
                IEnumerator routine = Call(b, "Start") as IEnumerator;
                if (routine != null) b.StartCoroutine(routine);
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.m_started && Runs(b)) Call(b, "Update");
            Coroutine.ResumeFrame();
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!Runs(b)) continue;
                Animator animator = b.GetComponent<Animator>();
                if (animator != null && animator.enabled) Call(b, "OnAnimatorMove");
            }
            Coroutine.ResumeEndOfFrame();
        }

        /// <summary>Destroys every object, raises Resetting, zeroes Time, empties Resources, scene "Main".</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.m_transform.m_parent == null) DestroyObject(go);
            s_objects.Clear();
            s_components.Clear();
            s_behaviours.Clear();
            Coroutine.s_running.Clear();
            Action handlers = Resetting;
            if (handlers != null) handlers();
            Time.Reset();
            Resources.s_assets.Clear();
            UnityEngine.SceneManagement.SceneManager.s_activeScene = "Main";
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.m_destroyed && b.m_awoken && b.enabled && b.m_gameObject.activeInHierarchy;
        }

        /// <summary>Awake, once, for a component whose object is active in the hierarchy.</summary>
        internal static void Awake(Component c)
        {
            if (c.m_awoken || c.m_destroyed) return;
            c.m_awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        /// <summary>After an activeSelf or parent change: Awake on newly active objects, stop coroutines on newly inactive ones.</summary>
        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (!wasActive && active) Activate(go);
            else if (wasActive && !active) Deactivate(go);
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (go.activeInHierarchy) Awake(c);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_parent == go.m_transform && child.m_gameObject.activeInHierarchy) Activate(child.m_gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.m_transform.m_children) Deactivate(child.m_gameObject);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyObject(child.m_gameObject);
            foreach (Component c in go.m_components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            Transform t = go.m_transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            t.m_parent = null;
            t.m_destroyed = true;
            go.m_components.Clear();
            s_components.Remove(t);
            s_objects.Remove(go);
            go.m_destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (mb.m_awoken) Call(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
            s_components.Remove(c);
        }

        /// <summary>Methods of that name with 0 or 1 parameter, any access, most derived type first.</summary>
        private static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (s_methods.TryGetValue((type, name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            found = list.ToArray();
            s_methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a parameterless method by name (any access); exceptions are logged.</summary>
        internal static object Call(object target, string name)
        {
            foreach (MethodInfo m in Methods(target.GetType(), name))
                if (m.GetParameters().Length == 0) return Invoke(target, m, null);
            return null;
        }

        private static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            return null;
        }

        /// <summary>Prints "[exception] Type: message", as Unity logs an exception and goes on.</summary>
        internal static void LogException(Exception e)
        {
            // Only the exception's type name and message are printed, without the stack trace that
            // Unity writes to its log.
            Console.Out.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message);
        }

        /// <summary>SendMessage: every MonoBehaviour of an active object with a matching method gets the call.</summary>
        internal static void Send(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (go != null && go.activeInHierarchy)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.m_destroyed) continue;
                    MethodInfo with = null, without = null;
                    foreach (MethodInfo m in Methods(c.GetType(), methodName))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0) { if (without == null) without = m; }
                        else if (with == null && value != NoValue && Accepts(ps[0].ParameterType, value)) with = m;
                    }
                    if (with != null) Invoke(c, with, new object[] { value });
                    else if (without != null) Invoke(c, without, null);
                    else continue;
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        private static bool Accepts(Type parameterType, object value)
        {
            if (value == null) return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            return parameterType.IsInstanceOfType(value);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            // Scaled delta is not capped here, unlike Unity, which limits Time.deltaTime by
            // Time.maximumDeltaTime (a third of a second by default); a large dt goes through in
            // full.
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>Prints "[log] ...", "[warning] ..." and "[error] ..." lines to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write("log", message); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("error", string.Format(format, args)); }

        private static void Write(string level, object message)
        {
            Console.Out.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
    }

    /// <summary>Assets by path; the host registers them.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Host API: makes the asset loadable at the path.</summary>
        public static void Register(string path, Object asset) { s_assets[path] = asset; }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return s_assets.TryGetValue(path, out asset) ? asset as T : null;
        }
    }

    public static class Application
    {
        private static string s_persistentDataPath;

        /// <summary>The save folder: a fresh temporary folder unless the host sets one.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    // Unity returns a fixed per-application folder that persists between runs.
                    // This stub makes a new folder under the system temp path for each process, so
                    // saved files don't carry over unless the host sets the path.
                    s_persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "engine-data-" + Guid.NewGuid().ToString("N"));
                    System.IO.Directory.CreateDirectory(s_persistentDataPath);
                }
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_name;
        internal Scene(string name) { m_name = name; }
        public string name { get { return m_name; } }
    }

    /// <summary>Records the active scene; loading builds nothing.</summary>
    public static class SceneManager
    {
        internal static string s_activeScene = "Main";

        /// <summary>
        /// Only the name is recorded and no objects are destroyed or built, unlike Unity, whose
        /// LoadScene unloads the current scene's objects (apart from those kept with
        /// DontDestroyOnLoad) and loads the new scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName) { s_activeScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene(s_activeScene); }
    }
}
