// Stand-in for UnityEngine's platform services: Application, Screen, Debug, Input (fed by the start), PlayerPrefs (a JSON file),
// Resources (TextAssets from src/Resources) and JsonUtility (over Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Portuguese = 28,
        Spanish = 34,
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop,
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        // TAPHERO_VERSION says which version the game reports, else 1.0.0.
        public static string version
        {
            get { return Environment.GetEnvironmentVariable("TAPHERO_VERSION") ?? "1.0.0"; }
        }

        // Stand-in: set once the game has called Quit; the start stops on it.
        public static bool QuitRequested { get; internal set; }

        public static void OpenURL(string url)
        {
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get { return 420f; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("[Error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("[Exception] " + exception);
        }

        // Nothing is drawn and there is no editor to pause.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void Break()
        {
            Console.Error.WriteLine("[Debug.Break]");
        }
    }

    public enum KeyCode
    {
        Escape,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Queue<(Vector2 position, int heldFrames)> s_pendingTaps = new Queue<(Vector2 position, int heldFrames)>();
        private static int s_heldFrames;
        private static readonly List<Touch> s_touches = new List<Touch>();
        private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return s_touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        // There is no mouse here: touches come through SimulateTap.
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        // Stand-in: a finger touches the screen point on the next frame, stays still there for heldFrames frames
        // (Stationary) and lifts on the frame after.
        public static void SimulateTap(Vector2 screenPosition, int heldFrames = 0)
        {
            s_pendingTaps.Enqueue((screenPosition, heldFrames));
        }

        // Stand-in: the key (the phone's back button is Escape) goes down on the next frame only.
        public static void SimulateKeyDown(KeyCode key)
        {
            s_pendingKeys.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysDown.Contains(key);
        }

        internal static void NextFrame()
        {
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
            if (s_touches.Count > 0)
            {
                Touch t = s_touches[0];
                s_touches.Clear();
                if (t.phase != TouchPhase.Ended)
                {
                    t.phase = s_heldFrames-- > 0 ? TouchPhase.Stationary : TouchPhase.Ended;
                    s_touches.Add(t);
                }
                return;
            }
            if (s_pendingTaps.Count > 0)
            {
                (Vector2 position, int heldFrames) tap = s_pendingTaps.Dequeue();
                s_heldFrames = tap.heldFrames;
                s_touches.Add(new Touch { fingerId = 0, position = tap.position, phase = TouchPhase.Began });
            }
        }

        internal static void ResetState()
        {
            s_pendingTaps.Clear();
            s_touches.Clear();
            s_heldFrames = 0;
            s_pendingKeys.Clear();
            s_keysDown.Clear();
        }
    }

    // Kept in a JSON file: TAPHERO_PREFS, else ./playerprefs.json. Save writes it.
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store s_store;
        private static string s_path;

        private static string FilePath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("TAPHERO_PREFS") ?? "playerprefs.json"); }
        }

        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (s_store == null || s_path != path)
                {
                    s_path = path;
                    s_store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return s_store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Forget(key);
            Data.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Forget(key);
            Data.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Forget(key);
            Data.Strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Forget(key);
        }

        public static void Save()
        {
            Store data = Data;
            string dir = Path.GetDirectoryName(s_path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(s_path, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        private static void Forget(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }
    }

    // Unity's Resources folder is src/Resources (TAPHERO_RESOURCES overrides). Text files (.json, .txt, .bytes) load as
    // TextAssets (and fill a ScriptableObject of the same path); other assets get a blank placeholder named after the path.
    public static class Resources
    {
        private static readonly string[] s_extensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };

        public static string Folder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("TAPHERO_RESOURCES");
                if (!string.IsNullOrEmpty(env))
                    return env;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "src", "Resources");
                        if (Directory.Exists(candidate))
                            return candidate;
                    }
                }
                return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                if (file == null)
                    return null;
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            if (typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(GameObject) || systemTypeInstance.IsAbstract)
                return null;
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                asset = ScriptableObject.CreateInstance(systemTypeInstance);
                if (file != null)
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        private static string FindFile(string path)
        {
            string baseName = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (string ext in s_extensions)
                if (File.Exists(baseName + ext))
                    return baseName + ext;
            return null;
        }
    }

    // Public fields and [SerializeField] private fields, as Unity's JsonUtility; properties are left out.
    public static class JsonUtility
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }
}
