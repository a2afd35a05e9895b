// Stand-in for the Unity player loop and its statics (Time, Input, KeyCode, Application, Debug,
// WaitForSeconds, SceneManager, AsyncOperation). Host is not Unity's: it is what the example and the
// tests use in place of the engine to hold keys, register scene builders and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly HashSet<KeyCode> keys = new();
        public static readonly Dictionary<string, Action> scenes = new();
        internal static readonly List<GameObject> objects = new();
        private static readonly List<Routine> routines = new();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal static AsyncOperation pending;
        internal static string activeScene;
        private static int frameCount;

        private class Routine
        {
            public IEnumerator steps;
            public float waitUntil;
            public int born;
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            keys.Clear();
            scenes.Clear();
            Physics2D.overlaps.Clear();
            pending = null;
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = 0;
            Random.random = new System.Random(1);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        private static void Frame()
        {
            frameCount++;
            // Every frame here advances a fixed 0.02 s scaled by timeScale, and it runs
            // FixedUpdate and one 0.02 s physics step exactly once whenever timeScale is above
            // zero. Unity's frame time varies, and it runs FixedUpdate as many times as scaled
            // time calls for, possibly none or several.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += 0.02f;
            Wake();
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                Physics2D.Step(0.02f);
            }
            Send("Update");
            foreach (var r in routines.ToList())
                if (r.born < frameCount && Time.time >= r.waitUntil && !Step(r)) routines.Remove(r);
            if (pending is { allowSceneActivation: true } load)
            {
                Load(load.sceneName);
                load.isDone = true;
                Wake();
            }
        }

        internal static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            Physics2D.overlaps.Clear();
            pending = null;
            activeScene = name;
            scenes[name]();
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        private static void Wake()
        {
            var fresh = Behaviours().Where(b => !b.started).ToList();
            foreach (var b in fresh.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in fresh)
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        private static void Send(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.enabled) Call(b, message);
        }

        internal static void SendTo(GameObject target, string message, object argument)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
                Call(b, message, argument);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
                methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m;
        }

        private static void Call(MonoBehaviour b, string message, params object[] arguments) =>
            Method(b.GetType(), message)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arguments.Length == 0 ? null : arguments, null);

        internal static void StartCoroutine(IEnumerator steps)
        {
            var r = new Routine { steps = steps, born = frameCount };
            if (Step(r)) routines.Add(r);
        }

        private static bool Step(Routine r)
        {
            if (!r.steps.MoveNext()) return false;
            r.waitUntil = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    /// <summary>
    /// Only these keys exist, and their numbers differ from Unity's KeyCode values; parsing them by
    /// name works the same.
    /// </summary>
    public enum KeyCode { None, Return, Escape, A, D, E, S, W, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) =>
            Host.pending = new AsyncOperation { sceneName = sceneName };

        /// <summary>
        /// Loads at once: the old objects go and the builder runs before this returns, while Unity
        /// finishes a LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.Load(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
