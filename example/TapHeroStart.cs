using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: builds the SplashLoader and Main scenes, runs the frame loop and answers the player's commands
    /// (tap, hold, press, wait, show, back, quit). Program.Main feeds it standard input; tests run it as a process.
    /// </summary>
    public partial class TapHeroStart
    {
        #region Settings
        private const string SPLASH_LOADER = "SplashLoader";
        private const string MAIN = "Main";
        private const float BOOT_LIMIT_SECONDS = 60f;
        private const int FRAMES_PER_TAP = 3;

        // Names the game finds with GameObject.Find that are not the name of one of its types.
        private static readonly string[] s_namedObjects = { "HitTextAreaDrops", "GoldArea", "DiamondText", "FragmentText" };

        // The SplashLoader side: found by name there, or kept across scenes by the game itself.
        private static readonly string[] s_splashTypes = { "Loader", "PlayfabManager", "SoundSystem" };

        private static readonly string[] s_mainSuffixes = { "Model", "Controller", "Manager", "Panel", "System", "Pooling", "Cache", "Instances" };
        #endregion

        #region State
        private readonly Assembly m_game;
        private readonly Dictionary<string, Type> m_types = new Dictionary<string, Type>();
        private readonly List<Component> m_built = new List<Component>();

        public bool Finished { get; private set; }
        #endregion

        public TapHeroStart()
        {
            m_game = Assembly.Load("TapHero");
            foreach (Assembly a in new[] { m_game, typeof(UnityEngine.Object).Assembly })
                foreach (Type t in a.GetTypes())
                    if ((typeof(Component).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t)) && !m_types.ContainsKey(t.Name))
                        m_types[t.Name] = t;
        }

        #region Boot
        /// <summary>Registers the scenes, loads SplashLoader and runs frames until Main has taken over.</summary>
        public string Boot()
        {
            SceneManager.RegisterScene(SPLASH_LOADER, BuildSplashLoader);
            SceneManager.RegisterScene(MAIN, BuildMain);
            SceneManager.LoadScene(SPLASH_LOADER);

            while (Time.unscaledTime < BOOT_LIMIT_SECONDS && !Application.QuitRequested)
            {
                PlayerLoop.RunFrame();
                if (SceneManager.GetSceneByName(MAIN).isLoaded && !SceneManager.GetSceneByName(SPLASH_LOADER).isLoaded)
                    return "booted: Main loaded after " + Time.frameCount + " frames (" + Time.unscaledTime.ToString("F1", CultureInfo.InvariantCulture) + " s)";
            }
            return "booted: " + Time.frameCount + " frames run; scenes loaded: " + LoadedScenes();
        }

        private static string LoadedScenes()
        {
            List<string> names = new List<string>();
            foreach (string n in new[] { SPLASH_LOADER, MAIN })
                if (SceneManager.GetSceneByName(n).isLoaded)
                    names.Add(n);
            return names.Count == 0 ? "none" : string.Join(", ", names);
        }

        private void BuildSplashLoader()
        {
            foreach (string name in s_splashTypes)
            {
                Type t = GameType(name);
                if (t == null)
                    continue;
                if (name == "SoundSystem" && UnityEngine.Object.FindObjectOfType(t) != null)
                    continue; // already kept across scenes (DontDestroyOnLoad) from an earlier load
                Component c = new GameObject(name).AddComponent(t);
                if (name == "SoundSystem")
                    WireSoundSystem(c);
            }
        }

        private void BuildMain()
        {
            m_built.Clear(); // a reload builds Main anew: the first build's objects are destroyed
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            cameraObject.AddComponent<Camera>();

            foreach (string name in s_namedObjects)
                new GameObject(name);

            foreach (Type t in MainTypes())
            {
                GameObject go = new GameObject(t.Name);
                Component c = go.AddComponent(t);
                m_built.Add(c);
                if (t.Name == "TapButton")
                    SetUpTapArea(c);
            }

            WirePrefabs();
        }

        private IEnumerable<Type> MainTypes()
        {
            return m_game.GetTypes()
                .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .Where(t => !s_splashTypes.Contains(t.Name) && !IsPrefabType(t))
                .Where(t => IsSingleton(t) || s_mainSuffixes.Any(s => t.Name.EndsWith(s, StringComparison.Ordinal)))
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
        }

        private static bool IsSingleton(Type t)
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition().Name == "Singleton`1")
                    return true;
            return false;
        }

        // The tap area: a BoxCollider on TapButton's object (its own Collider, and the one touches must hit).
        private static void SetUpTapArea(Component tapButton)
        {
            tapButton.transform.position = new Vector3(0f, 1f, 0f);
            BoxCollider box = tapButton.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(5f, 5f, 1f);
            FieldInfo f = tapButton.GetType().GetField("TouchCollider");
            if (f != null)
                f.SetValue(tapButton, box);
        }

        #region Scene content
        // What a blank can't stand for: the scene's own objects, set on their fields before the scene's references are
        // filled. Each returns what it made so the wiring can go on from it.

        /// <summary>The scene object of that game type (made by BuildMain).</summary>
        private Component SceneObject(string typeName)
        {
            Type t = GameType(typeName);
            return t == null ? null : m_built.FirstOrDefault(t.IsInstanceOfType);
        }

        /// <summary>The owner's field of that name, declared on its type or a base type (null when there is none).</summary>
        private static FieldInfo FindField(object owner, string field)
        {
            for (Type b = owner.GetType(); b != null; b = b.BaseType)
            {
                FieldInfo f = b.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            return null;
        }

        /// <summary>Sets a field (or property) of the owner by name.</summary>
        private static void Set(object owner, string field, object value)
        {
            FieldInfo f = FindField(owner, field);
            if (f != null)
            {
                f.SetValue(owner, value);
                return;
            }
            PropertyInfo p = owner.GetType().GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p == null)
                throw new MissingMemberException(owner.GetType().Name, field);
            p.SetValue(owner, value);
        }

        private static object GetField(object owner, string field)
        {
            FieldInfo f = FindField(owner, field);
            if (f == null)
                throw new MissingMemberException(owner.GetType().Name, field);
            return f.GetValue(owner);
        }

        /// <summary>Sets the owner's field of that name to the object, or to its transform or component of the field's type.</summary>
        private static void SetObject(Component owner, string field, GameObject go)
        {
            FieldInfo f = FindField(owner, field);
            if (f == null)
                throw new MissingMemberException(owner.GetType().Name, field);
            f.SetValue(owner, f.FieldType == typeof(GameObject) ? (object)go : typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : go.GetComponent(f.FieldType));
        }

        /// <summary>A child object of the parent holding the named components.</summary>
        private GameObject ChildOf(GameObject parent, string name, params string[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (string c in components)
                go.AddComponent(GameType(c));
            return go;
        }

        /// <summary>A child object of the owner holding the named components, set on the owner's field of that name.</summary>
        private GameObject Child(Component owner, string field, params string[] components)
        {
            GameObject go = ChildOf(owner.gameObject, field, components);
            SetObject(owner, field, go);
            return go;
        }

        /// <summary>A prefab (kept out of the scenes) with the named components, set on the owner's field of that name.</summary>
        private GameObject Prefab(Component owner, string field, params string[] components)
        {
            GameObject go = PlayerLoop.CreatePrefab(field);
            foreach (string c in components)
                go.AddComponent(GameType(c));
            if (owner != null)
                SetObject(owner, field, go);
            return go;
        }
        #endregion

        /// <summary>
        /// Prefab wiring: the GameObject fields the game instantiates (coins, hit texts, list items, modals...) are set here
        /// with prefabs made by PlayerLoop.CreatePrefab. Called at the end of the Main scene's build.
        /// </summary>
        private void WirePrefabs()
        {
            WireArt();
            WireModals();
            WireMenus();
            WirePanels();
            WireStage();
            WireGear();
            WireTools();
        }
        #endregion

        #region Commands
        /// <summary>Runs one command line and returns the answer to print.</summary>
        public string Execute(string line)
        {
            string[] parts = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return "";
            try
            {
                switch (parts[0].ToLowerInvariant())
                {
                    case "tap":
                        return Tap(parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1, parts.Length > 2 ? parts[2] : null);
                    case "hold":
                        if (parts.Length < 2)
                            return "error: hold SECONDS";
                        return Tap(1, null, float.Parse(parts[1], CultureInfo.InvariantCulture));
                    case "press":
                        return Press(parts);
                    case "wait":
                        if (parts.Length < 2)
                            return "error: wait SECONDS";
                        float seconds = float.Parse(parts[1], CultureInfo.InvariantCulture);
                        PlayerLoop.Run(seconds);
                        return "ok: waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s (time " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + ")";
                    case "show":
                        return Show(parts.Length > 1 ? parts[1] : null);
                    case "back":
                        Input.SimulateKeyDown(KeyCode.Escape);
                        PlayerLoop.RunFrame();
                        PlayerLoop.RunFrame();
                        return "ok: back";
                    case "quit":
                        Finished = true;
                        return "bye";
                    default:
                        return "error: unknown command '" + parts[0] + "' (tap [N [TYPE]], hold SECONDS, press TYPE[#N] METHOD [ARG...], wait SECONDS, show [TYPE], back, quit)";
                }
            }
            catch (FormatException ex)
            {
                return "error: " + ex.Message;
            }
        }

        // Touches the tap area, or with a type named, the first active box collider on or under that component's object
        // (something else the player touches: a flying reward...). A hold keeps the finger still on the tap area that long.
        private string Tap(int count, string typeName, float holdSeconds = 0f)
        {
            Type tapType = GameType(typeName ?? "TapButton");
            Component tapButton = tapType == null ? null : UnityEngine.Object.FindObjectOfType(tapType) as Component;
            if (tapButton == null)
                return "error: no active " + (typeName ?? "TapButton");
            BoxCollider box = typeName != null ? tapButton.GetComponentInChildren<BoxCollider>() : tapType.GetField("TouchCollider")?.GetValue(tapButton) as BoxCollider ?? tapButton.GetComponent<BoxCollider>();
            Camera camera = Camera.main;
            if (box == null || camera == null)
                return "error: no tap area collider or main camera";

            Vector3 screen = camera.WorldToScreenPoint(box.bounds.center);
            int heldFrames = (int)Math.Ceiling(holdSeconds / PlayerLoop.FrameStep);
            for (int i = 0; i < count; i++)
            {
                Input.SimulateTap(new Vector2(screen.x, screen.y), heldFrames);
                for (int f = 0; f < FRAMES_PER_TAP + heldFrames; f++)
                    PlayerLoop.RunFrame();
            }
            return "ok: " + (heldFrames > 0 ? "held " + holdSeconds.ToString(CultureInfo.InvariantCulture) + " s" : "tapped " + count + " times") + " at screen (" + screen.x.ToString("F0", CultureInfo.InvariantCulture) + ", " + screen.y.ToString("F0", CultureInfo.InvariantCulture) + ")";
        }

        private string Press(string[] parts)
        {
            if (parts.Length < 3)
                return "error: press TYPE[#N] METHOD [ARG...]";
            string typeName = parts[1];
            int index = 1;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(typeName.Substring(hash + 1), CultureInfo.InvariantCulture);
                typeName = typeName.Substring(0, hash);
            }
            Type type = GameType(typeName);
            if (type == null)
                return "error: unknown type '" + typeName + "'";
            object[] found = typeof(ScriptableObject).IsAssignableFrom(type) // an asset: its buttons reach it through its static Instance
                ? new[] { type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) }.Where(o => o != null).ToArray()
                : UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToArray();
            if (found.Length == 0) // a scene's button may call a panel that is hidden (e.g. Settings opens ConfigPanel)
                found = SceneRoots().SelectMany(g => g.GetComponentsInChildren<Component>(true)).Where(type.IsInstanceOfType).ToArray();
            if (index < 0)
                index += found.Length + 1; // #-1: the newest (the field of the modal just opened...)
            if (index < 1 || index > found.Length)
                return "error: " + found.Length + " active " + typeName + " found, #" + index + " asked";
            object target = found[index - 1];

            string[] args = parts.Skip(3).ToArray();
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == parts[2])
                .FirstOrDefault(m => args.Length <= m.GetParameters().Length && args.Length >= m.GetParameters().Count(p => !p.IsOptional));
            if (method == null)
                return "error: " + typeName + " has no public method " + parts[2] + " taking " + args.Length + " argument(s)";

            ParameterInfo[] ps = method.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;

            object result;
            try
            {
                result = method.Invoke(target, values);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return "error: " + typeName + "." + parts[2] + " threw " + (ex.InnerException ?? ex).GetType().Name + ": " + (ex.InnerException ?? ex).Message;
            }
            PlayerLoop.RunFrame();
            return method.ReturnType == typeof(void) ? "ok" : "ok: " + (result ?? "null");
        }

        /// <summary>The root objects of the loaded scenes, hidden ones included.</summary>
        private static IEnumerable<GameObject> SceneRoots()
        {
            return new[] { SPLASH_LOADER, MAIN }
                .Select(SceneManager.GetSceneByName)
                .Where(s => s.isLoaded)
                .SelectMany(s => s.GetRootGameObjects());
        }

        private static object Convert(string arg, Type type)
        {
            if (type == typeof(string))
                return arg;
            if (type == typeof(bool))
                return bool.Parse(arg);
            if (type.IsEnum)
                return Enum.Parse(type, arg, true);
            if (type == typeof(int) || type == typeof(float) || type == typeof(double) || type == typeof(long))
                return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            throw new FormatException("can't pass '" + arg + "' as " + type.Name);
        }

        private string Show(string typeName)
        {
            IEnumerable<GameObject> roots;
            if (typeName != null)
            {
                Type type = GameType(typeName);
                if (type == null)
                    return "error: unknown type '" + typeName + "'";
                roots = UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).Select(c => c.gameObject).Distinct();
            }
            else
            {
                roots = SceneRoots().Where(g => g.activeInHierarchy);
            }

            StringBuilder sb = new StringBuilder();
            HashSet<Component> seen = new HashSet<Component>();
            foreach (GameObject root in roots)
            {
                foreach (Component c in root.GetComponentsInChildren<Component>())
                {
                    PropertyInfo p = c.GetType().GetProperty("text", typeof(string));
                    if (p == null || !seen.Add(c))
                        continue;
                    string text = p.GetValue(c) as string;
                    if (string.IsNullOrEmpty(text))
                        continue;
                    sb.Append(PathOf(c.transform)).Append(": ").AppendLine(text.Replace("\n", "\\n"));
                }
            }
            return sb.Length == 0 ? "(no text shown)" : sb.ToString().TrimEnd();
        }

        private static string PathOf(Transform t)
        {
            string path = t.gameObject.name;
            for (Transform p = t.parent; p != null; p = p.parent)
                path = p.gameObject.name + "/" + path;
            return path;
        }
        #endregion

        private Type GameType(string name)
        {
            return m_types.TryGetValue(name, out Type t) ? t : null;
        }
    }
}
