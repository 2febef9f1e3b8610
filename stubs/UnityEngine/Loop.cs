// Stand-in for the Unity engine: the frame loop, time, coroutines, logging, application, saved preferences and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace UnityEngine
{
    /// <summary>Steps frames as the Unity player would; the host and the tests drive it.</summary>
    public static class PlayerLoop
    {
        public static Action<string> SceneBuilder;
        public static event Action<float> Physics;
        public static event Action<float, float> Tweens;
        public static event Action EndOfFrame;
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static string pendingScene;

        internal static void ScheduleDestroy(Object obj, float at) => destroys.Add((obj, at));

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Step();
        }

        public static void Step(float dt = 1f / 60f)
        {
            Input.BeginFrame();
            Time.Advance(dt);
            List<MonoBehaviour> scripts = Object.AllComponents<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in scripts)
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; mb.Send("Start"); }
            // Physics gets one call per frame with the scaled frame delta, and scripts get no
            // FixedUpdate, unlike Unity, which runs zero or more fixed steps of fixedDeltaTime
            // each frame; fixedDeltaTime is stored here but Step never reads it.
            Physics?.Invoke(Time.deltaTime);
            Each(scripts, "Update");
            foreach (MonoBehaviour mb in Object.AllComponents<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                if (mb.coroutines.Count > 0) mb.RunCoroutines();
                if (mb.invokes.Count > 0) mb.RunInvokes();
            }
            Tweens?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            Each(scripts, "LateUpdate");
            FlushDestroys();
            EndOfFrame?.Invoke();
            Input.EndFrame();
            if (pendingScene != null) LoadPendingScene();
        }

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour mb in scripts)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Send(message);
        }

        static void FlushDestroys()
        {
            var due = destroys.Where(d => d.at <= Time.time + 1e-5f).ToList();
            destroys.RemoveAll(d => due.Contains(d));
            foreach (var d in due) Object.DestroyNow(d.obj);
        }

        internal static void LoadPendingScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            GameObject[] old = GameObject.roots.Where(r => !r.keepOnLoad).Reverse().ToArray();
            foreach (GameObject r in old) r.DeactivateTree();
            foreach (GameObject r in old) r.DestroyTree();
            destroys.Clear();
            SceneManagement.SceneManager.active = scene;
            SceneBuilder?.Invoke(scene);
        }

        /// <summary>For tests: destroys every object and starts the clock again.</summary>
        public static void Reset()
        {
            GameObject[] all = GameObject.roots.ToArray().Reverse().ToArray();
            foreach (GameObject r in all) r.DeactivateTree();
            foreach (GameObject r in all) r.DestroyTree();
            destroys.Clear();
            pendingScene = null;
            Time.Reset();
            Resources.cache.Clear();
            PlayerPrefs.loadedFrom = null;
            Input.Reset();
            EventSystems.EventSystem.pointerOverUI = false;
        }
    }

    /// <summary>Game time, advanced by the frame step.</summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Simulated seconds summed from the frame deltas, unlike Unity, where this is wall-clock
        /// time; Run(1) adds about one second however long the steps take.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>
        /// Same as time and not reset by a scene load, unlike Unity, which counts from the latest
        /// load.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; deltaTime = dt * timeScale;
            time += deltaTime; unscaledTime += dt; frameCount++;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always done with full progress, unlike Unity, where an async operation finishes on a
        /// later frame; a coroutine yielding one here waits a single frame, since Ready treats it
        /// like any other non-wait value.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
    }
    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of iterators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        internal bool done;
        object waiting;
        float wakeAt;
        int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool Ready()
        {
            if (waiting is WaitForSeconds) return Time.time >= wakeAt - 1e-5f;
            if (waiting is Coroutine c) return c.done;
            return Time.frameCount > startFrame;
        }

        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = stack.Peek().Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = y;
                startFrame = Time.frameCount;
                if (y is WaitForSeconds w) wakeAt = Time.time + w.seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    /// <summary>Writes log lines to standard output; tests may listen to Logged.</summary>
    public static class Debug
    {
        public static event Action<string> Logged;
        static void Write(string line) { Console.WriteLine(line); Logged?.Invoke(line); }
        public static void Log(object message) => Write(message?.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception ex) => Write("Exception: " + ex);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c = default) { }
    }

    /// <summary>The running application; Quit raises `quitting`, which the host uses to end.</summary>
    public static class Application
    {
        public static event Action quitting;
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                // Comes from the GAME_DATA_PATH environment variable or a game-data folder under
                // the temp path, created on each read, unlike Unity's per-product location.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void Quit() { Debug.Log("[app] quit"); quitting?.Invoke(); }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[app] open url " + url);
    }

    /// <summary>Saved preferences, kept as JSON in PlayerPrefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (loadedFrom == path) return values;
                loadedFrom = path;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    JsonData d = JsonMapper.ToObject(File.ReadAllText(path));
                    foreach (string k in d.Keys)
                    {
                        JsonData v = d[k];
                        values[k] = v.IsInt ? (int)v : v.IsLong ? (int)(long)v : v.IsDouble ? (float)(double)v : (object)(string)v;
                    }
                }
                return values;
            }
        }
        /// <summary>
        /// Each change is written to the file at once, and Save does nothing, unlike Unity, which
        /// writes to disk on Save or when the application quits.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Write(); }
        static void Write()
        {
            var d = new JsonData();
            d.SetJsonType(JsonType.Object);
            foreach (var kv in values)
                d[kv.Key] = kv.Value is int i ? new JsonData(i) : kv.Value is float f ? new JsonData((double)f) : new JsonData((string)kv.Value);
            File.WriteAllText(FilePath, d.ToJson());
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void DeleteAll() { Values.Clear(); File.Delete(FilePath); }
        public static void Save() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    /// <summary>Scene loading: the old roots go (but those kept by DontDestroyOnLoad) and the host builds the new ones at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static string active = "";
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => PlayerLoop.pendingScene = sceneName;
    }
}
