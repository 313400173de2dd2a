// Stand-in for the engine (UnityEngine) runtime: the frame loop with script messages, coroutines
// and invokes, Instantiate and Destroy, scene loading, time, keyboard and mouse input, the
// application paths and log, PlayerPrefs, and the cursor, screen and quality settings.
// Engine is the host's side of it: it registers and loads scenes, steps frames and feeds keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int frame, starts;
        internal static double time;
        static bool building, endOfFrame;
        static string pendingScene;
        static GameObject mouseTarget;
        internal static Scene activeScene;

        public static bool quit { get; internal set; }

        /// <summary>A fresh start of the program: nothing loaded, time at zero, data folders set.</summary>
        public static void Start(string dataPath)
        {
            objects.Clear(); pendingDestroy.Clear(); invokes.Clear(); routines.Clear();
            frame = 0; time = 0; quit = false; pendingScene = null; mouseTarget = null; starts++;
            Time.timeScale = 1;
            Input.Reset();
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "Cache");
            Directory.CreateDirectory(Application.temporaryCachePath);
            PlayerPrefs.values = null;
            SceneManager.Reset();
            Physics2D.Reset();
            Application.Reset();
        }

        internal static void SetPendingScene(string name) => pendingScene = name;

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Loads a scene at once, as the player's start does with the first one.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            SwapScene();
        }

        /// <summary>Takes an object built by the host out of the scene: a template for Instantiate.</summary>
        public static T Prefab<T>(T root) where T : Object
        {
            GameObject go = root is Component c ? c.gameObject : root as GameObject;
            foreach (GameObject g in Tree(go)) { g.prefab = true; objects.Remove(g); }
            return root;
        }

        public static void Press(KeyCode key) { Input.Hold(key); Input.releaseAfterFrame.Add(key); }
        public static void Hold(KeyCode key) => Input.Hold(key);
        public static void Release(KeyCode key) => Input.held.Remove(key);
        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate and the physics step run once in every frame whenever timeScale is above
            // zero. Unity runs FixedUpdate zero or several times per frame to keep up with scaled
            // time, so at a timeScale of 0.5 it would run only about every other frame.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step(FrameTime);
            }
            MouseMessages();
            RunStarts();
            Broadcast("Update");
            RunRoutines();
            RunInvokes();
            Broadcast("LateUpdate");
            endOfFrame = true;
            RunRoutines();
            endOfFrame = false;
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingScene != null) SwapScene();
            Input.EndFrame();
        }

        public static void Quit()
        {
            if (quit) return;
            Broadcast("OnApplicationQuit");
            quit = true;
        }

        internal static List<GameObject> Live() => objects.FindAll(g => !g.destroyed && g.activeInHierarchy);

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static void Broadcast(string message)
        {
            foreach (GameObject go in Live())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.running) Call(mb, message);
        }

        static void RunStarts()
        {
            foreach (GameObject go in Live())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.running && !mb.started)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
        }

        /// <summary>Calls a message by name, private or public; false when the script has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            args ??= Array.Empty<object>();
            var key = (mb.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null) return false;
            try
            {
                object result = method.Invoke(mb, args);
                if (result is IEnumerator routine) StartRoutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>Runs Awake and OnEnable, or OnDisable, for scripts whose object or state changed.</summary>
        internal static void Refresh(GameObject root)
        {
            if (building || root.prefab) return;
            foreach (GameObject go in Tree(root))
            {
                bool active = go.activeInHierarchy && !go.destroyed;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                    bool run = active && mb.enabled && !mb.destroyed;
                    if (run && !mb.running) { mb.running = true; Call(mb, "OnEnable"); }
                    else if (!run && mb.running) { mb.running = false; Call(mb, "OnDisable"); }
                    if (!active) routines.RemoveAll(r => r.owner == mb);
                }
            }
        }

        internal static object Create(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>
        /// Instantiate: copies the hierarchy with its components and their fields, points references
        /// inside the copy at the copies, and wakes the copy.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation);
            Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag,
                layer = source.layer
            };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Create(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>
        /// Engine types keep all their state; the game's scripts keep public and [SerializeField]
        /// fields, as the engine serializes them.
        /// </summary>
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly != typeof(Engine).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !t.IsSerializable) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object || value is Delegate)
            {
                if (map.TryGetValue(value, out object mapped)) return mapped;
                if (value is Delegate d && d.Target != null && map.TryGetValue(d.Target, out object target))
                    return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                return value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value.GetType().IsSerializable)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
                CopyFields(value, copy, value.GetType(), map);
                return copy;
            }
            return value;
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb && mb.running) { mb.running = false; Call(mb, "OnDisable"); }
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                return;
            }
            var root = (GameObject)o;
            foreach (GameObject go in Tree(root).ToList())
            {
                go.destroyed = true;
                foreach (Component comp in go.components) comp.destroyed = true;
                Refresh(go);
                objects.Remove(go);
            }
            root.transform.parentTransform?.children.Remove(root.transform);
        }

        static void SwapScene()
        {
            int index = scenes.FindIndex(s => s.name == pendingScene);
            if (index < 0) { Debug.LogError("Scene not in the build: " + pendingScene); pendingScene = null; return; }
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent) DestroyNow(go);
            activeScene = new Scene(scenes[index].name, index);
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) Refresh(go);
            SceneManager.RaiseSceneLoaded(activeScene);
        }

        static void MouseMessages()
        {
            if (Input.GetKeyDown(KeyCode.Mouse0) && Camera.main != null)
            {
                Collider2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).collider;
                mouseTarget = hit != null ? hit.gameObject : null;
                mouseTarget?.Message("OnMouseDown");
            }
            else if (Input.GetKey(KeyCode.Mouse0) && mouseTarget)
                mouseTarget.Message("OnMouseDrag");
            else mouseTarget = null;
        }

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public int yieldFrame;
            public double resumeTime;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield and remembers what it waits for.</summary>
        static void Advance(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); routines.Remove(r); return; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { routines.Remove(r); return; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = top.Current;
                r.yieldFrame = frame;
                if (r.wait is WaitForSeconds w) r.resumeTime = time + w.seconds - 1e-6;
                if (r.wait is WaitForEndOfFrame && endOfFrame) r.yieldFrame = frame + 1;
                return;
            }
        }

        static bool Ready(Routine r)
        {
            if (endOfFrame) return r.wait is WaitForEndOfFrame && r.yieldFrame <= frame;
            switch (r.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return time >= r.resumeTime && frame > r.yieldFrame;
                case WaitUntil u: return frame > r.yieldFrame && u.predicate();
                case AsyncOperation op: return op.isDone;
                default: return frame > r.yieldFrame;
            }
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
                if (routines.Contains(r) && r.owner.gameObject && r.owner.gameObject.activeInHierarchy && Ready(r)) Advance(r);
        }

        internal sealed class Invocation
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public readonly float repeat;
            public double due;
            public Invocation(MonoBehaviour owner, string method, float delay, float repeat)
            {
                this.owner = owner; this.method = method; this.repeat = repeat; due = time + delay;
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                while (invokes.Contains(i) && time >= i.due - 1e-6)
                {
                    if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                    if (i.owner) Call(i.owner, i.method); else invokes.Remove(i);
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// deltaTime is always the fixed 0.02 seconds times timeScale. In Unity it is the measured
        /// duration of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
    }

    public enum KeyCode
    {
        None, A, C, D, P, R, V, W, UpArrow, LeftArrow, RightArrow, Escape, Delete, F2,
        RightShift, LeftControl, LeftAlt, Mouse0, JoystickButton0, JoystickButton6
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), releaseAfterFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), pendingDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKey => held.Count > 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static float GetAxis(string axisName)
        {
            // Any axis other than "Horizontal" gives 0 here, where Unity throws for an axis the
            // Input Manager does not define. The result also jumps straight to -1, 0 or 1, while
            // Unity smooths keyboard axes over several frames.
            if (axisName != "Horizontal") return 0;
            int right = GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0;
            int left = GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0;
            return right - left;
        }

        internal static void Hold(KeyCode key)
        {
            if (held.Add(key)) pendingDown.Add(key);
        }
        internal static void BeginFrame()
        {
            down.UnionWith(pendingDown);
            pendingDown.Clear();
        }
        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(releaseAfterFrame);
            releaseAfterFrame.Clear();
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); pendingDown.Clear(); releaseAfterFrame.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static string persistentDataPath { get; internal set; }
        public static string temporaryCachePath { get; internal set; }
        public static void Quit() => Engine.Quit();

        internal static void Reset() => logMessageReceived = null;

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            // Listeners always get an empty stack trace. Unity passes the stack trace of the
            // logged message.
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString(), LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
        public static void LogException(Exception e) => Application.Log(e.ToString(), LogType.Exception);
    }

    /// <summary>Ints and floats, written by Save to a file in persistentDataPath and read at the next start.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// The file is written only when Save is called. Unity also writes PlayerPrefs to disk when
        /// the application quits, and it stores them in the platform's own preference store rather
        /// than a text file.
        /// </summary>
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        public static Texture2D texture { get; private set; }
        /// <summary>
        /// Only the texture is kept, and the hotspot and mode are ignored. Unity uses both to place
        /// and draw the cursor.
        /// </summary>
        public static void SetCursor(Texture2D cursor, Vector2 hotspot, CursorMode mode) => texture = cursor;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        /// <summary>
        /// This is always 1920 by 1080. Unity reports the display's actual resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        /// <summary>
        /// The width and height are ignored and only the full-screen flag is stored. Unity changes
        /// the screen resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) => fullScreen = fullscreen;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public GameObject[] GetRootGameObjects() => Engine.objects.FindAll(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Engine.activeScene;

        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.SetPendingScene(sceneName);
            return new AsyncOperation();
        }

        internal static void Reset() => sceneLoaded = null;
        /// <summary>
        /// The mode is always reported as Single. Unity passes the mode the scene was actually
        /// loaded with.
        /// </summary>
        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
