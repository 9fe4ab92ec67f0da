// Stand-in for the Unity engine (not Unity): the frame loop, time, scenes, input, storage and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Not Unity's API: what the host program does in the engine's place. It sets the screen, registers
    /// and loads scenes, runs frames, sets the touches of the next frame and clears the world.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static int frameCount;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static AsyncOperation sceneLoad;

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// Destroys every root object not kept by DontDestroyOnLoad, builds the scene, then wakes its
        /// behaviours, as a loaded scene's objects are woken once all of them exist.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) root.destroy();
            loading = true;
            try { scenes[buildIndex](); }
            finally { loading = false; }
            foreach (GameObject gameObject in objects.Where(o => o.activeInHierarchy).ToList())
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                    behaviour.wake();
        }

        /// <summary>
        /// One frame: Start for the behaviours that have not started, Update for all, then coroutines.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            frameCount++;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
                if (running(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    // A Start that returns IEnumerator is only called here and its enumerator is
                    // dropped, so its body never runs; Unity runs such a Start as a coroutine.
                    behaviour.send("Start");
                }
            foreach (MonoBehaviour behaviour in behaviours)
                if (running(behaviour) && behaviour.started) behaviour.send("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
                if (!coroutine.done && frameCount >= coroutine.resumeFrame && Time.now >= coroutine.resumeAt - 1e-6) advance(coroutine);
            coroutines.RemoveAll(c => c.done);
            Input.touches = new Touch[0];
            if (sceneLoad != null)
            {
                AsyncOperation operation = sceneLoad;
                sceneLoad = null;
                LoadScene(operation.buildIndex);
                operation.isDone = true;
            }
        }

        public static void Run(float seconds, float deltaTime = 1 / 60f)
        {
            for (int frames = (int)Math.Round(seconds / deltaTime); frames > 0; frames--) Step(deltaTime);
        }

        public static void SetTouches(params Touch[] touches) => Input.touches = touches;

        /// <summary>
        /// The first live object of that name, active or not.
        /// </summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        public static void Reset()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList()) root.destroy();
            objects.Clear();
            coroutines.Clear();
            Time.now = 0;
            Time.deltaTime = 0;
            frameCount = 0;
            sceneLoad = null;
            Input.touches = new Touch[0];
        }

        internal static void queueSceneLoad(AsyncOperation operation) => sceneLoad = operation;

        static bool running(MonoBehaviour behaviour) =>
            behaviour.awoken && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        internal static MethodInfo method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        /// <summary>
        /// Wakes the behaviours of an object that has become active, and of its active children.
        /// </summary>
        internal static void wake(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.wake();
            foreach (Transform child in gameObject.transform.children.ToList()) wake(child.gameObject);
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(coroutine);
            advance(coroutine);
            return coroutine;
        }

        static void advance(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            coroutine.resumeFrame = frameCount + 1;
            // Any yielded value other than WaitForSeconds resumes on the next frame, a yielded
            // Coroutine or AsyncOperation included; Unity waits for those to finish first.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }

        internal static void stopCoroutines(MonoBehaviour owner, string name = null)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.owner == owner && (name == null || coroutine.name == name)) coroutine.done = true;
        }

        internal static void stopCoroutines(Component component)
        {
            if (component is MonoBehaviour behaviour) stopCoroutines(behaviour);
        }

        /// <summary>
        /// Stops the coroutines of the behaviours on this object and under it.
        /// </summary>
        internal static void stopCoroutines(GameObject gameObject)
        {
            foreach (Coroutine coroutine in coroutines)
                for (Transform t = coroutine.owner.transform; t != null; t = t.parent)
                    if (t == gameObject.transform) coroutine.done = true;
        }
    }

    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed defaults that only SetScreenSize changes, while Unity reports the size
        /// of the real display.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// Held in memory for the process.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public override string ToString() => text;
    }

    /// <summary>
    /// Reads the files under Resources/ beside the running program.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            foreach (string extension in new[] { ".json", ".txt" })
                if (File.Exists(file + extension)) return new TextAsset(name, File.ReadAllText(file + extension));
            return File.Exists(file + ".wav") ? new AudioClip(name, wavLength(File.ReadAllBytes(file + ".wav"))) : null;
        }

        /// <summary>
        /// Does nothing and returns nothing, while Unity frees assets that are no longer referenced
        /// and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        /// <summary>
        /// Seconds of sound: the size of the data chunk over the byte rate of the fmt chunk.
        /// </summary>
        static float wavLength(byte[] wav)
        {
            int byteRate = 0;
            for (int position = 12; position + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, position, 4);
                int size = BitConverter.ToInt32(wav, position + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(wav, position + 16);
                else if (id == "data") return byteRate == 0 ? 0 : (float)size / byteRate;
                position += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json fills public fields and public settable properties and skips private
        /// fields even when they are marked SerializeField; Unity's JsonUtility fills public and
        /// SerializeField fields and ignores properties.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public class AsyncOperation
    {
        internal int buildIndex;

        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// The scene is loaded at the end of the current frame.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation operation = new AsyncOperation { buildIndex = index };
            EngineHost.queueSceneLoad(operation);
            return operation;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }
}
