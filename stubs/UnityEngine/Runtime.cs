// Stand-in for the Unity engine: time, input, coroutines, PlayerPrefs, Debug, Application, Resources and the device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame here lasts exactly 1/60 s, so deltaTime is that length times timeScale and
        /// unscaledDeltaTime never changes, unlike Unity, which measures the real time between
        /// frames.
        /// </summary>
        const double frameLength = 1.0 / 60.0;
        static double scaledTime, unscaled, fixedTime;
        static bool inFixedStep;
        static float frameDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float time { get { return (float)(inFixedStep ? fixedTime : scaledTime); } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static float unscaledDeltaTime { get { return (float)frameLength; } }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaled += frameLength;
            frameDelta = (float)frameLength * timeScale;
            scaledTime += frameDelta;
        }

        // Fixed steps follow scaled time, so none run while the time scale is 0.
        internal static bool BeginFixedStep()
        {
            inFixedStep = fixedTime + fixedDeltaTime <= scaledTime + 1e-9;
            if (inFixedStep) fixedTime += fixedDeltaTime;
            return inFixedStep;
        }

        internal static void EndFixedStep() { inFixedStep = false; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// This enum has only a few keys, numbered from 0 in order, while Unity's KeyCode has many
        /// more keys with fixed values, such as Backspace 8, Space 32 and A 97.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 can report a press here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void Clear()
        {
            mouseDown = false;
            keysDown.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // Coroutines run their first step at once, then after each frame's Update, until they end or their object does.
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = top.Current;
                c.yieldFrame = Time.frameCount;
                if (c.waitingFor is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        internal static void Tick()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.yieldFrame == Time.frameCount) continue;
                bool ready = c.waitingFor is WaitForSeconds ? Time.time >= c.resumeAt
                    : c.waitingFor is Coroutine other ? other.done
                    : c.waitingFor is AsyncOperation operation ? operation.isDone
                    : true;
                if (ready) Advance(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == owner) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner) Finish(c);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    // Kept in a file under Application.persistentDataPath, written on each change, so values survive a restart.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            string key = Uri.UnescapeDataString(parts[0]);
                            string text = Uri.UnescapeDataString(parts[2]);
                            values[key] = parts[1] == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                                : parts[1] == "float" ? float.Parse(text, CultureInfo.InvariantCulture)
                                : (object)text;
                        }
                    }
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(pair => Uri.EscapeDataString(pair.Key) + "\t"
                + (pair.Value is int ? "int" : pair.Value is float ? "float" : "string") + "\t"
                + Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }
    }

    public static class Application
    {
        internal static bool quitRequested;

        // The player settings of the build; the start sets them.
        public static string identifier { get; set; } = "";
        /// <summary>
        /// companyName and productName can be set in this stub; in Unity they, like identifier, are
        /// read-only values from the player settings.
        /// </summary>
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "Game";

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity3d", companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only logs and raises a flag here, where a Unity player closes the application.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        // The device leaves for the browser and the player comes back: the application is paused and resumed.
        public static void OpenURL(string url)
        {
            // No browser opens: the URL is only logged.
            Debug.Log("Application.OpenURL: " + url);
            Engine.SendToAll("OnApplicationFocus", false);
            Engine.SendToAll("OnApplicationPause", true);
            Engine.SendToAll("OnApplicationPause", false);
            Engine.SendToAll("OnApplicationFocus", true);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 320 dpi here, where Unity reports the device's own value.
        /// </summary>
        public static float dpi { get { return 320f; } }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs here; Unity vibrates the device.
        /// </summary>
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Assets from the Resources folder beside the program, and the prefabs that the start registers.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, GameObject prefab)
        {
            foreach (GameObject go in Engine.Tree(prefab)) Engine.objects.Remove(go);
            assets[path + ":" + typeof(GameObject).Name] = prefab;
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = path + ":" + typeof(T).Name;
            if (assets.TryGetValue(key, out Object asset)) return (T)asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only .wav clips and .txt text assets load from disk here, where Unity's
            // Resources.Load takes any imported asset type.
            if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav")) asset = AudioClip.FromWav(file + ".wav");
            else if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt")) asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
            else return null;
            asset.name = Path.GetFileName(path);
            assets[key] = asset;
            return (T)asset;
        }
    }
}
