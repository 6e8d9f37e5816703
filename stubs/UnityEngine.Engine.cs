// Plain stand-in of the Unity engine (UnityEngine), part of it: the engine loop that calls the
// scripts (Awake, Start, FixedUpdate, Update, coroutines, LateUpdate, OnCollisionEnter2D), scene
// switching through scene builders that the host registers, time, touches, the screen, PlayerPrefs
// and Application. Engine is the host's side: what Unity's player does. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: builds scenes, runs frames, sets touches.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> callbacks = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int building;
        static string pendingScene;
        internal static AsyncOperation pendingAsync;

        internal static long frame;
        internal static long fixedSteps;
        internal static float time;
        internal static float unscaledNow;
        static float fixedTime;
        internal static bool inEndOfFrame;
        internal static Touch[] touches = new Touch[0];

        /// <summary>Layer names by number (Unity's built-in ones; the host adds the game's).</summary>
        public static readonly string[] layers = new string[32];

        /// <summary>What the scripts threw from their callbacks and coroutines (Unity logs and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Raised after a scene switch: its name, and whether a builder made it.</summary>
        public static event Action<string, bool> SceneLoaded;

        public static string sceneName { get; private set; } = "";

        /// <summary>An empty world: no objects, the time, touches, services and PlayerPrefs anew.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            builders.Clear();
            sceneNames.Clear();
            SceneLoaded = null;
            errors.Clear();
            building = 0;
            pendingScene = null;
            pendingAsync = null;
            frame = fixedSteps = 0;
            time = fixedTime = unscaledNow = 0;
            inEndOfFrame = false;
            touches = new Touch[0];
            sceneName = "";
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Array.Clear(layers, 0, layers.Length);
            layers[0] = "Default"; layers[1] = "TransparentFX"; layers[2] = "Ignore Raycast"; layers[4] = "Water"; layers[5] = "UI";
            Application.Reset(persistentDataPath);
            PlayerPrefs.Reset();
            Social.Reset();
            GoogleMobileAds.Api.InterstitialAd.Reset();
            EZCameraShake.CameraShaker.Instance = null;
        }

        public static void RegisterScene(int buildIndex, string name, Action builder)
        {
            sceneNames[buildIndex] = name;
            if (builder != null) builders[name] = builder;
        }

        /// <summary>Makes objects as a scene or prefab holds them: Awake runs once all of them exist.</summary>
        public static void Build(Action make)
        {
            building++;
            try { make(); }
            finally { building--; }
            if (building == 0) WakeAll();
        }

        /// <summary>Switches now: what is not kept goes, the new scene is built and woken.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            }
            sceneName = name;
            bool built = builders.TryGetValue(name, out Action builder);
            if (built) Build(builder);
            SceneLoaded?.Invoke(name, built);
        }

        public static void LoadScene(int buildIndex) => LoadScene(SceneName(buildIndex));

        internal static string SceneName(int buildIndex) =>
            sceneNames.TryGetValue(buildIndex, out string n) ? n : "scene " + buildIndex;

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Touches for the next frame only.</summary>
        public static void SetTouches(params Touch[] t) { touches = t; }

        /// <summary>Delivers a collision as the physics engine would, to every script on the object.</summary>
        public static void Collide(GameObject go, Collision2D collision)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && go.activeInHierarchy) Call(mb, "OnCollisionEnter2D", collision);
            }
        }

        public static void Frames(int count, float length = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(length);
        }

        /// <summary>Frames of the given length until that much unscaled time has passed.</summary>
        public static void RunFor(float seconds, float length = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += length) Frame(length);
        }

        public static void Frame(float length = 1f / 60f)
        {
            frame++;
            unscaledNow += length;
            Time.unscaledDeltaTime = length;
            float scaled = length * Time.timeScale;

            StartAll();

            fixedTime += scaled;
            while (Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                EachScript("FixedUpdate");
                fixedSteps++;
                StepCoroutines(c => c.wait == 3 && fixedSteps >= c.readyFixed);
            }

            time += scaled;
            Time.deltaTime = scaled;
            EachScript("Update");
            StepCoroutines(c => (c.wait == 0 && frame >= c.readyFrame) || (c.wait == 1 && frame >= c.readyFrame && time >= c.readyTime - 1e-5f));
            EachScript("LateUpdate");
            inEndOfFrame = true;
            StepCoroutines(c => c.wait == 2 && frame >= c.readyFrame);
            inEndOfFrame = false;

            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            touches = new Touch[0];

            if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                AsyncOperation op = pendingAsync;
                pendingAsync = null;
                pendingScene = null;
                LoadScene(op.scene);
            }
            else if (pendingScene != null)
            {
                string n = pendingScene;
                pendingScene = null;
                LoadScene(n);
            }
        }

        static void StartAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) EnsureStarted(mb);
                }
            }
        }

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.started || !mb.awoken || !mb.enabled || mb.destroyed) return;
            mb.started = true;
            MethodInfo m = Method(mb.GetType(), "Start");
            if (m == null) return;
            if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                IEnumerator e = null;
                try { e = (IEnumerator)m.Invoke(mb, null); }
                catch (TargetInvocationException ex) { Report(ex.InnerException); }
                if (e != null) mb.StartCoroutine(e);
            }
            else
            {
                Call(mb, "Start");
            }
        }

        static void EachScript(string callback)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken && go.activeInHierarchy && Method(mb.GetType(), callback) != null)
                    {
                        EnsureStarted(mb);
                        Call(mb, callback);
                    }
                }
            }
        }

        static void StepCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && ready(c)) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine("Script error: " + e);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!callbacks.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                callbacks[type] = byName;
            }
            if (!byName.TryGetValue(name, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == name && mi.GetParameters().Length == (name == "OnCollisionEnter2D" ? 1 : 0)) { m = mi; break; }
                    }
                }
                byName[name] = m;
            }
            return m;
        }

        static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            try { m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Added(Component c)
        {
            if (building == 0 && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        static void WakeAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now)
            {
                if (building == 0) WakeTree(go.transform);
            }
            else
            {
                foreach (Coroutine c in coroutines)
                {
                    if (!c.owner.gameObject.activeInHierarchy) c.done = true;
                }
            }
        }

        static void WakeTree(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb) Wake(mb);
            }
            foreach (Transform child in t.children.ToArray()) WakeTree(child);
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed) return;
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                coroutines.ForEach(r => { if (r.owner == c) r.done = true; });
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            coroutines.ForEach(r => { if (r.owner.gameObject == go) r.done = true; });
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) { this.fingerId = fingerId; this.position = position; this.phase = phase; }
    }

    public static class Input
    {
        public static Touch[] touches => (Touch[])Engine.touches.Clone();
        public static Touch GetTouch(int index) => Engine.touches[index];
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>The URL last opened (for the host to read).</summary>
        public static string openedURL { get; private set; }
        public static string persistentDataPath { get; set; }

        public static void OpenURL(string url) { openedURL = url; }

        internal static void Reset(string dataPath)
        {
            targetFrameRate = 0;
            openedURL = null;
            persistentDataPath = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GladiatorStandIn");
        }
    }

    /// <summary>Kept in memory; Save writes them to a file in persistentDataPath, read back at the next start.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        internal static void Reset() { store = null; }

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Data.ints[key] = value; }
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) { Data.strings[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Switches at the end of this frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        /// <summary>Switches at the end of the first frame in which allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation { scene = Engine.SceneName(sceneBuildIndex) };
            Engine.pendingAsync = op;
            return op;
        }
    }
}
