// Stand-in for the Unity engine's player loop and the host side of it. Unity is not on any
// registry, so this plain engine runs the scripts: `StandIn.Engine` is the host's surface (scene
// builders, frames and seconds of simulated time, taps, keys, app pause, the inspector's field
// setter, reset); the rest of the file is the engine's static services (Time, Input, Screen,
// Application, Debug, PlayerPrefs, Resources, QualitySettings, Gizmos).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Runs the game's scripts in a simulated player loop that the host drives through Frame,
    /// Advance, taps, keys, background and quit calls. Each frame advances time by a fixed step and
    /// makes the pending taps and keys current for that frame. It then runs pending Start calls, as
    /// many FixedUpdate, physics and fixed-step coroutine rounds as the accumulated time allows,
    /// then Update, the other coroutines, due Invokes and LateUpdate. Queued destroys are processed
    /// both before and after the scene manager's end-of-frame work. Messages are looked up by
    /// reflection, by name and argument count, and cached per type. Each script call goes through
    /// Guard, so an exception is added to Errors and printed instead of stopping the loop. While a
    /// Building scope is open, ComponentAdded, AwakeNew, ActiveChanged and EnabledChanged send no
    /// Awake, OnEnable or OnDisable. Reset clears this shared static state and also calls the other
    /// stubs' reset methods.
    /// </summary>
    public static class Engine
    {
        internal class SceneRecord
        {
            public string name;
            public bool isLoaded = true;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<SceneRecord> scenes = new List<SceneRecord>();
        internal static SceneRecord activeScene;
        internal static SceneRecord buildingScene;
        internal static readonly SceneRecord dontDestroyOnLoad = new SceneRecord { name = "DontDestroyOnLoad" };
        private static int building;
        internal static bool inFixedStep;
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool pendingAnyKey;
        internal static bool anyKey;
        private static float fixedAccumulator;

        /// <summary>Every line the game printed (Debug.Log, analytics, opened URLs, scene loads).</summary>
        public static readonly List<string> Printed = new List<string>();
        /// <summary>Exceptions thrown by scripts; like the engine, the loop logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>When false, printed lines are only collected, not written to the console.</summary>
        public static bool Echo = true;

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Marks an object (and its children) as an asset: a prefab that is not in any scene.</summary>
        public static GameObject MakeAsset(GameObject prefab)
        {
            foreach (GameObject go in Hierarchy(prefab))
            {
                go.isAsset = true;
                objects.Remove(go);
            }
            return prefab;
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames for this many seconds of unscaled (real) time.</summary>
        public static void Advance(float seconds) => Frame(Math.Max(1, (int)Math.Ceiling(seconds / Time.frameDuration - 1e-4)));

        /// <summary>A screen tap or any key: Input.anyKey is true during the next frame.</summary>
        public static void TapScreen() => pendingAnyKey = true;

        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
            pendingAnyKey = true;
        }

        /// <summary>A pointer down, up and click on the object, sent to the nearest handler up its hierarchy.</summary>
        public static bool Tap(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            var data = new PointerEventData(null);
            bool handled = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            handled |= Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            handled |= Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            return handled;
        }

        private static bool Execute<T>(GameObject target, Action<T> action)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count > 0)
                {
                    handlers.ForEach(h => Guard(() => action(h)));
                    return true;
                }
            }
            return false;
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void SendToBackground(bool background)
        {
            Broadcast("OnApplicationFocus", !background);
            Broadcast("OnApplicationPause", background);
        }

        /// <summary>The inspector's part: sets a field, private and inherited ones too.</summary>
        public static void SetField(object target, string fieldName, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        /// <summary>Starts over: every object goes (with its OnDisable/OnDestroy), time and input reset.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            activeScene = null;
            builders.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            PlayerPrefs.ResetState();
            Resources.ResetState();
            UnityEngine.Random.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Physics2D.Contacts.Clear();
            AppodealAds.Unity.Api.Appodeal.Reset();
            BayatGames.SaveGameFree.SaveGame.Reset();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
            UnityEngine.Purchasing.Security.CrossPlatformValidator.ClearAcceptedForTest();
            pendingKeys.Clear();
            keysDown.Clear();
            pendingAnyKey = anyKey = false;
            fixedAccumulator = 0;
            building = 0;
            Printed.Clear();
            Errors.Clear();
        }

        /// <summary>The player quits: OnApplicationQuit, then the prefs are written as the engine does.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Print(string line)
        {
            Printed.Add(line);
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }

        // ---- the player loop ----

        private static void RunFrame()
        {
            Time.BeginFrame();
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            anyKey = pendingAnyKey;
            pendingAnyKey = false;

            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics2D.Step();
                ResumeCoroutines(true);
                inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvocations();
            Broadcast("LateUpdate");
            ProcessDestroys();
            SceneManager.EndOfFrame();
            ProcessDestroys();
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(go => !go.destroyed).ToList();

        private static List<MonoBehaviour> ActiveBehaviours() =>
            objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.awoken && !b.destroyed && !b.pendingDestroy)
                .ToList();

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                if (!b.started && b.isActiveAndEnabled && !b.pendingDestroy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                if (b.started && b.isActiveAndEnabled && !b.pendingDestroy)
                {
                    Send(b, message, args);
                }
            }
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            Guard(() =>
            {
                try
                {
                    object result = method.Invoke(target, args);
                    if (result is IEnumerator routine && target is MonoBehaviour owner)
                    {
                        StartCoroutine(owner, routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            });
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
            }
        }

        // ---- objects and their messages ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.scene = buildingScene ?? activeScene;
        }

        internal sealed class BuildScope : IDisposable
        {
            public void Dispose() => building--;
        }

        internal static IDisposable Building()
        {
            building++;
            return new BuildScope();
        }

        internal static bool IsBuilding => building > 0;

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToList())
            {
                list.AddRange(Hierarchy(child.gameObject));
            }
            return list;
        }

        internal static void ComponentAdded(Component component)
        {
            if (!IsBuilding && component is MonoBehaviour b && component.gameObject.activeInHierarchy)
            {
                AwakeBehaviour(b);
            }
        }

        /// <summary>Awake (then OnEnable when enabled) for each active behaviour, in order.</summary>
        internal static void AwakeNew(IEnumerable<GameObject> created)
        {
            if (IsBuilding)
            {
                return;
            }
            foreach (GameObject go in created.ToList())
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy)
                    {
                        AwakeBehaviour(b);
                    }
                }
            }
        }

        private static void AwakeBehaviour(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed)
            {
                return;
            }
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!active)
            {
                Physics2D.Forget(go);
                coroutines.ForEach(c => c.done |= c.owner.gameObject == go);
            }
            if (IsBuilding)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active && !b.awoken)
                {
                    AwakeBehaviour(b);
                }
                else if (b.awoken && b.enabled && !b.destroyed)
                {
                    Send(b, active ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is Collider2D collider && !collider.enabled)
            {
                Physics2D.Forget(collider);
            }
            if (IsBuilding || !(behaviour is MonoBehaviour b) || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                AwakeBehaviour(b);
            }
            else
            {
                Send(b, b.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            obj.pendingDestroy = true;
            if (obj is GameObject go)
            {
                go.components.ForEach(c => c.pendingDestroy = true);
            }
            destroyQueue.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    if (!obj.destroyed)
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go);
                var wasActive = all.Select(g => g.activeInHierarchy).ToList();
                for (int i = 0; i < all.Count; i++)
                {
                    foreach (MonoBehaviour b in all[i].components.OfType<MonoBehaviour>().ToList())
                    {
                        if (wasActive[i] && b.awoken && b.enabled && !b.destroyed)
                        {
                            Send(b, "OnDisable");
                        }
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (b.awoken && !b.destroyed)
                        {
                            Send(b, "OnDestroy");
                        }
                    }
                }
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    Physics2D.Forget(g);
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy)
                    {
                        Send(b, "OnDisable");
                    }
                    Send(b, "OnDestroy");
                }
                if (c is Collider2D collider)
                {
                    Physics2D.Forget(collider);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
            coroutines.ForEach(r => r.done |= r.owner.destroyed);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                go.scene = dontDestroyOnLoad;
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner))
            {
                if (routine == null || c.stack.Contains(routine))
                {
                    c.done = true;
                }
            }
        }

        private static void ResumeCoroutines(bool fixedStep)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed)
                {
                    continue;
                }
                object wait = c.waitingFor;
                bool ready;
                switch (wait)
                {
                    case WaitForFixedUpdate _:
                        ready = fixedStep;
                        break;
                    case WaitForSeconds _:
                        ready = !fixedStep && Time.time >= c.resumeAt - 1e-5f;
                        break;
                    case WaitForSecondsRealtime _:
                        ready = !fixedStep && Time.realtimeSinceStartup >= c.resumeAt - 1e-5f;
                        break;
                    case Coroutine inner:
                        ready = !fixedStep && inner.done;
                        break;
                    case AsyncOperation operation:
                        ready = !fixedStep && operation.isDone;
                        break;
                    default:
                        ready = !fixedStep;
                        break;
                }
                if (ready)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = current;
                if (current is WaitForSeconds seconds)
                {
                    c.resumeAt = Time.time + seconds.seconds;
                }
                else if (current is WaitForSecondsRealtime realtime)
                {
                    c.resumeAt = Time.realtimeSinceStartup + realtime.seconds;
                }
                return;
            }
            c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == owner && i.method == method);
        }

        private static void RunInvocations()
        {
            foreach (Invocation call in invocations.Where(i => Time.time >= i.at - 1e-5f).ToList())
            {
                invocations.Remove(call);
                if (!call.owner.destroyed)
                {
                    Send(call.owner, call.method);
                }
            }
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long in simulated time, unlike Unity, where deltaTime
        /// follows the measured length of each frame. At a timeScale of 1 and the 0.02
        /// fixedDeltaTime, 60 frames make one second and give about 50 FixedUpdate rounds.
        /// </summary>
        internal const float frameDuration = 1f / 60f;
        private static float scale = 1f;
        private static float frameDelta;
        private static float levelLoadTime;
        internal static float fixedTime;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is simulated unscaled time that moves only when the host runs frames, whereas Unity
        /// reports wall-clock seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;

        internal static void BeginFrame()
        {
            unscaledDeltaTime = frameDuration;
            frameDelta = frameDuration * scale;
            time += frameDelta;
            unscaledTime += frameDuration;
        }

        internal static void LevelLoaded() => levelLoadTime = time;

        internal static void ResetState()
        {
            scale = 1f;
            frameDelta = unscaledDeltaTime = time = unscaledTime = fixedTime = levelLoadTime = 0f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Input
    {
        /// <summary>
        /// This is true only during the one frame after TapScreen or PressKey, whereas Unity's
        /// anyKey stays true as long as a key or mouse button is held.
        /// </summary>
        public static bool anyKey => Engine.anyKey;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        /// <summary>
        /// This is a fixed value, whereas Unity reports the device's DPI, or 0 when it is unknown.
        /// </summary>
        public static float dpi => 160f;
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        /// <summary>
        /// The fullscreen argument is ignored here, while Unity also applies it to the window mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is a fixed value, whereas Unity returns the bundle identifier set in the player
        /// settings.
        /// </summary>
        public static string identifier => "com.example.runner";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                // Unity derives this path from the platform and the project's company and product
                // names, not from an environment variable.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The URL is only printed here, while Unity hands it to the operating system to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("Open URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    /// <summary>Ints in memory, written to a file in persistentDataPath on Save, read at a run's first call.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept, while Unity's PlayerPrefs also store floats and strings and offer
        /// HasKey and DeleteKey. The values live in a text file under persistentDataPath rather
        /// than in the platform's own store, such as the registry on Windows.
        /// </summary>
        private static Dictionary<string, int> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int split = line.LastIndexOf('=');
                            if (split > 0 && int.TryParse(line.Substring(split + 1), out int value))
                            {
                                values[line.Substring(0, split)] = value;
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));

        /// <summary>Unity flushes prefs when the player quits; the host calls this at its end.</summary>
        internal static void ResetState() => values = null;
    }

    /// <summary>Reads Resources/&lt;path&gt;.json beside the program into a new T (public fields).</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out object asset))
            {
                // Unity loads assets packed from the project's Resources folders, not JSON files
                // beside the program. Both give null for a path that is not found.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                var options = new JsonSerializerOptions { IncludeFields = true };
                options.Converters.Add(new JsonStringEnumConverter());
                var value = JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
                value.name = path;
                loaded[path] = asset = value;
            }
            return asset as T;
        }

        internal static void ResetState() => loaded.Clear();
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    /// <summary>Editor drawing: nothing to draw here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
