// Stand-in for the Unity engine's run time: the scene's objects and their lifecycle calls
// (EngineHost, which the console player drives), Time, Input, Screen, Application, Debug,
// PlayerPrefs (kept in a text file) and Camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    /// <summary>
    /// What the engine does for a game: holds the loaded scene, calls Awake, OnEnable, Start,
    /// Update and OnDisable by reflection as Unity does, and runs frames.
    /// </summary>
    public static class EngineHost {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loaded;
        static KeyCode? keyDelivered;
        internal static KeyCode? keyUp;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Unloads the scene (OnDisable on its scripts) and sets the clocks back, as a fresh start.</summary>
        public static void Reset() {
            foreach (Component component in Running(null)) {
                Call(component, "OnDisable");
            }
            objects.Clear();
            registered.Clear();
            loaded = false;
            keyDelivered = keyUp = null;
            QuitRequested = false;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Application.targetFrameRate = -1;
            SceneManager.Clear();
        }

        /// <summary>Takes a built object out of the scene: it stays a prefab, for Instantiate.</summary>
        public static void MakePrefab(GameObject prefab) {
            Unregister(prefab);
        }

        public static void Load(string sceneName) {
            loaded = true;
            foreach (Component component in Running(null)) {
                Wake(component);
            }
            SceneManager.Loaded(new Scene { name = sceneName }, LoadSceneMode.Single);
            foreach (Component component in Running(null)) {
                Call(component, "OnApplicationFocus", true);
            }
        }

        public static void Frame() {
            Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            keyUp = keyDelivered;
            keyDelivered = null;
            List<Component> running = Running(null);
            foreach (Component component in running) {
                if (!component.started && IsRunning(component)) {
                    component.started = true;
                    Call(component, "Start");
                }
            }
            foreach (Component component in running) {
                if (component.started && IsRunning(component)) {
                    Call(component, "Update");
                }
            }
            keyUp = null;
        }

        /// <summary>The key is released on the next frame.</summary>
        public static void PressKey(KeyCode key) {
            keyDelivered = key;
        }

        /// <summary>Components of type T on active objects of the scene, in creation order.</summary>
        public static List<T> FindActive<T>() {
            var found = new List<T>();
            foreach (GameObject go in objects) {
                if (go.activeInHierarchy) {
                    foreach (Component component in go.components) {
                        if (component is T match) {
                            found.Add(match);
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>Calls the named method on every script of the object that has one.</summary>
        internal static void SendMessage(GameObject go, string method) {
            foreach (Component component in go.components.ToArray()) {
                Call(component, method);
            }
        }

        internal static Camera MainCamera() {
            foreach (GameObject go in objects) {
                Camera camera = go.GetComponent<Camera>();
                if (camera != null && camera.enabled && go.activeInHierarchy) {
                    return camera;
                }
            }
            return null;
        }

        internal static void Register(GameObject go) {
            objects.Add(go);
            registered.Add(go);
        }

        internal static void Unregister(GameObject go) {
            objects.Remove(go);
            registered.Remove(go);
            foreach (Transform child in go.transform.children) {
                Unregister(child.gameObject);
            }
        }

        internal static void Enable(GameObject go) {
            foreach (Component component in Running(go)) {
                Wake(component);
            }
        }

        internal static void Enable(Component component) {
            if (loaded && IsRunning(component)) {
                Wake(component);
            }
        }

        /// <summary>Running components of the object's subtree (of the whole scene for null).</summary>
        internal static List<Component> Running(GameObject root) {
            var running = new List<Component>();
            if (loaded) {
                if (root == null) {
                    foreach (GameObject go in objects) {
                        AddRunning(go, running);
                    }
                } else if (registered.Contains(root)) {
                    AddTree(root.transform, running);
                }
            }
            return running;
        }

        internal static void ActiveChanged(GameObject go, List<Component> before) {
            List<Component> after = Running(go);
            foreach (Component component in before) {
                if (!after.Contains(component)) {
                    Call(component, "OnDisable");
                }
            }
            foreach (Component component in after) {
                if (!before.Contains(component)) {
                    Wake(component);
                }
            }
        }

        static void AddTree(Transform node, List<Component> running) {
            AddRunning(node.gameObject, running);
            foreach (Transform child in node.children) {
                AddTree(child, running);
            }
        }

        static void AddRunning(GameObject go, List<Component> running) {
            if (go.activeInHierarchy) {
                foreach (Component component in go.components) {
                    if (!(component is Behaviour behaviour) || behaviour.enabled) {
                        running.Add(component);
                    }
                }
            }
        }

        static bool IsRunning(Component component) {
            return registered.Contains(component.gameObject) && component.gameObject.activeInHierarchy && (!(component is Behaviour behaviour) || behaviour.enabled);
        }

        static void Wake(Component component) {
            if (!component.awoken) {
                component.awoken = true;
                Call(component, "Awake");
            }
            Call(component, "OnEnable");
        }

        static void Call(Component component, string name, params object[] args) {
            var key = (component.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType) {
                    foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (candidate.Name == name && candidate.GetParameters().Length == args.Length) {
                            method = candidate;
                        }
                    }
                }
                methods[key] = method;
            }
            try {
                method?.Invoke(component, args);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class Time {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode {
        Escape = 27
    }

    public static class Input {
        public static bool GetKeyUp(KeyCode key) {
            return EngineHost.keyUp == key;
        }
    }

    public struct Resolution {
        public int width;
        public int height;
    }

    public static class Screen {
        public static int width = 720;
        public static int height = 1280;

        public static Resolution currentResolution {
            get { return new Resolution { width = width, height = height }; }
        }
    }

    public enum SystemLanguage {
        English,
        Russian,
        Unknown
    }

    public static class Application {
        public static int targetFrameRate = -1;

        public static SystemLanguage systemLanguage {
            get {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
                    case "ru": return SystemLanguage.Russian;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url) {
            Debug.Log("[Application] OpenURL: " + url);
        }

        public static void Quit() {
            Debug.Log("[Application] Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    /// <summary>Keeps its values in a small text file, a "key TAB value" line each.</summary>
    public static class PlayerPrefs {
        static string path = "playerprefs.txt";
        static Dictionary<string, string> values;

        public static string FilePath {
            get { return path; }
            set { path = value; values = null; }
        }

        public static void SetInt(string key, int value) {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static int GetInt(string key) {
            return Values.TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        public static void SetFloat(string key, float value) {
            Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) {
            return Values.TryGetValue(key, out string text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }

        public static void Save() {
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values) {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(path, lines);
        }

        static Dictionary<string, string> Values {
            get {
                if (values == null) {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path)) {
                        foreach (string line in File.ReadAllLines(path)) {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera on an active object of the scene.</summary>
        public static Camera main {
            get { return EngineHost.MainCamera(); }
        }
    }
}
