// Stand-in for Unity's player loop, Time, coroutines, Invoke and scene loading (UnityEngine.SceneManagement).
//
// The stand-in API that the start (example/) and the tests use:
//   SceneManager.RegisterScene(name, build)  registers a scene; `build` creates its GameObjects and components.
//                                            While a scene is built, the filling of empty serialized references
//                                            and Awake/OnEnable wait until all of the scene's objects exist.
//   SceneManager.LoadScene(name)             loads a registered scene at once (Single mode).
//   PlayerLoop.RunFrame()                    runs one frame: time advances by PlayerLoop.FrameStep (1/30 s); scene
//                                            loads/unloads complete; input advances; Start;
//                                            Update; FrameUpdate hook (tweens); Invoke timers; coroutines; LateUpdate;
//                                            end-of-frame coroutines; then the pending Destroy calls.
//   PlayerLoop.Run(seconds)                  runs frames for that much unscaled time.
//   PlayerLoop.Quit()                        the application quits: OnApplicationQuit on the live behaviours.
//   PlayerLoop.Reset()                       destroys every object and clears time, scenes, input (for tests).
//   PlayerLoop.CreatePrefab(name)            a GameObject kept out of the scenes (a prefab asset): its components get
//                                            no messages and it is never found; Instantiate makes live copies.
//   Input.SimulateTap(screenPos[, heldFrames]) queues a touch: Began on the next frame, Stationary for heldFrames frames,
//                                            then Ended.
//   Application.QuitRequested                set once the game has called Application.Quit.
// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by reflection, public or
// private, as Unity does. Exceptions thrown by them are logged (Debug.LogException) and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        #region State
        public static float FrameStep = 1f / 30f;

        // Called once per frame after Update: stand-ins that animate over time (tweens) hook here.
        public static event Action FrameUpdate;

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<Coroutine> s_routines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> s_deferred = new List<Component>();
        private static int s_deferDepth;
        private static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        private static readonly Assembly s_stubAssembly = typeof(Object).Assembly;

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }
        #endregion

        #region Frame
        public static void RunFrame()
        {
            Time.Advance(FrameStep);
            SceneManager.ProcessOperations();
            Input.NextFrame();

            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.isActiveAndEnabled && b.m_awoken && !b.m_started)
                {
                    b.m_started = true;
                    object r = Send(b, "Start");
                    if (r is IEnumerator e && b.isActiveAndEnabled)
                        b.StartCoroutine(e);
                }
            }

            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.isActiveAndEnabled && b.m_started)
                    Send(b, "Update");

            try
            {
                FrameUpdate?.Invoke();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            RunInvokes();
            ResumeRoutines(false);

            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.isActiveAndEnabled && b.m_started)
                    Send(b, "LateUpdate");

            ResumeRoutines(true);
            RunDestroys();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4));
            for (int i = 0; i < frames; i++)
                RunFrame();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.gameObject.activeInHierarchy)
                    Send(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
                if (go.transform.m_parent == null)
                    DestroyGameObject(go);
            s_gameObjects.Clear();
            s_routines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_deferred.Clear();
            s_deferDepth = 0;
            Time.ResetClock();
            Input.ResetState();
            SceneManager.ResetScenes();
            Application.QuitRequested = false;
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_isAsset = true;
            go.m_scene = null;
            return go;
        }
        #endregion

        #region Registry
        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_gameObjects.Where(g => !g.m_destroyed && !g.m_isAsset).ToArray();
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                    if (!c.m_destroyed)
                        yield return c;
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllGameObjects())
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour b && !b.m_destroyed)
                        list.Add(b);
            return list;
        }
        #endregion

        #region Messages
        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            if (s_messages.TryGetValue(key, out MethodInfo found))
                return found;
            // The engine's own classes have no messages; the game's and the plug-ins' behaviours do.
            for (Type t = type; t != null && !(t.Assembly == s_stubAssembly && (t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal)); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                    break;
            }
            s_messages[key] = found;
            return found;
        }

        private static object Send(Object target, string message)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }

        private static void Awake(Behaviour b)
        {
            if (b.m_awoken)
                return;
            b.m_awoken = true;
            Send(b, "Awake");
        }

        private static void Enable(Behaviour b)
        {
            if (b.m_enableCalled || !b.isActiveAndEnabled)
                return;
            b.m_enableCalled = true;
            Send(b, "OnEnable");
        }

        private static void Disable(Behaviour b)
        {
            if (!b.m_enableCalled)
                return;
            b.m_enableCalled = false;
            Send(b, "OnDisable");
        }
        #endregion

        #region Components coming in
        internal static void ComponentAdded(Component c)
        {
            if (c.m_gameObject.m_isAsset)
            {
                FillReferences(c);
                return;
            }
            if (s_deferDepth > 0)
            {
                s_deferred.Add(c);
                return;
            }
            FillReferences(c);
            Introduce(c);
        }

        // Awake and OnEnable for a component that has just come into an active hierarchy.
        private static void Introduce(Component c)
        {
            if (c is Behaviour b && !b.m_destroyed && b.m_gameObject.activeInHierarchy && !b.m_gameObject.m_isAsset)
            {
                Awake(b);
                Enable(b);
            }
        }

        internal static void BeginDeferred()
        {
            s_deferDepth++;
        }

        internal static void EndDeferred()
        {
            if (--s_deferDepth > 0)
                return;
            List<Component> all = new List<Component>();
            s_deferDepth++;
            while (s_deferred.Count > 0)
            {
                Component[] batch = s_deferred.ToArray();
                s_deferred.Clear();
                foreach (Component c in batch)
                {
                    FillReferences(c);
                    all.Add(c);
                }
            }
            s_deferDepth--;
            foreach (Component c in all)
                Introduce(c);
        }

        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go))
            {
                if (g.m_isAsset || (g != go && !g.m_activeSelf))
                    continue;
                foreach (Component c in g.m_components.ToArray())
                {
                    if (!(c is Behaviour b) || b.m_destroyed)
                        continue;
                    if (nowActive)
                    {
                        if (s_deferDepth > 0 && s_deferred.Contains(c))
                            continue;
                        Awake(b);
                        Enable(b);
                    }
                    else
                    {
                        Disable(b);
                        if (b is MonoBehaviour mb)
                            StopRoutines(mb, r => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_awoken || b.m_destroyed)
                return;
            if (b.m_enabled)
                Enable(b);
            else
                Disable(b);
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (!child.gameObject.m_activeSelf)
                    continue;
                foreach (GameObject g in Subtree(child.gameObject))
                    yield return g;
            }
        }
        #endregion

        #region Filling serialized references
        // A scene sets every serialized reference; here an empty one gets the scene's root object of that type
        // (for the game's own components and the camera), else a blank one: a child of the owner named after the
        // field (with that component), or a plain new asset (Sprite, Material, AudioClip...).
        internal static void FillReferences(Component owner)
        {
            for (Type t = owner.GetType(); t != null && t.Assembly != s_stubAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                        continue;
                    if (!typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        // As Unity's serializer leaves them: strings empty, lists and arrays empty, not null.
                        if (f.GetValue(owner) == null)
                        {
                            if (f.FieldType == typeof(string))
                                f.SetValue(owner, "");
                            else if (f.FieldType.IsArray)
                                f.SetValue(owner, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                            else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                                f.SetValue(owner, Activator.CreateInstance(f.FieldType));
                        }
                        continue;
                    }
                    if (!ReferenceEquals(f.GetValue(owner), null))
                        continue;
                    Object value = MakeReference(owner, f);
                    if (!ReferenceEquals(value, null))
                        f.SetValue(owner, value);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static Object MakeReference(Component owner, FieldInfo f)
        {
            Type type = f.FieldType;
            if (type.IsAbstract)
                return null;
            if (type == typeof(GameObject))
                return BlankChild(owner, f.Name);
            if (typeof(Transform).IsAssignableFrom(type))
                return BlankChild(owner, f.Name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if ((type.Assembly != s_stubAssembly || type == typeof(Camera)) && !owner.m_gameObject.m_isAsset)
                {
                    // The scene's own objects are its root objects (managers, models, the camera); widgets deeper
                    // in a hierarchy belong to their owner, so those references get a blank of their own.
                    Component existing = ActiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.transform.m_parent == null);
                    if (existing != null)
                        return existing;
                }
                return BlankChild(owner, f.Name).AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = f.Name;
                return so;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = f.Name;
            return asset;
        }

        private static GameObject BlankChild(Component owner, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            go.m_isPlaceholder = true;
            return go;
        }
        #endregion

        #region Coroutines
        internal static void StartRoutine(Coroutine c)
        {
            s_routines.Add(c);
            Step(c);
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_routines.ToArray())
            {
                if (c.Owner == owner && which(c))
                {
                    c.Done = true;
                    s_routines.Remove(c);
                }
            }
        }

        private static void ResumeRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_routines.ToArray())
            {
                if (c.Done)
                    continue;
                if (c.Owner.m_destroyed || !c.Owner.m_gameObject.activeInHierarchy)
                {
                    c.Done = true;
                    s_routines.Remove(c);
                    continue;
                }
                if (c.Ready(endOfFrame))
                    Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            c.ClearWait();
            c.LastStepFrame = Time.frameCount;
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.Done = true;
                    break;
                }
                if (c.Done)
                    break;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                        c.Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.SetWait(y);
                return;
            }
            s_routines.Remove(c);
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            if (owner.FindMethod(method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.Owner == owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Any(e => e.Owner == owner && e.Method == method);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e))
                    continue;
                if (e.Owner.m_destroyed)
                {
                    s_invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.Due)
                    continue;
                s_invokes.Remove(e);
                try
                {
                    e.Owner.FindMethod(e.Method).Invoke(e.Owner, null);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex);
                }
            }
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> e in s_destroyQueue.ToArray())
            {
                if (e.Value > Time.time)
                    continue;
                s_destroyQueue.Remove(e);
                if (!e.Key.m_destroyed)
                    e.Key.DestroyNow();
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed)
                return;
            if (go.activeInHierarchy)
                HierarchyActivationChanged(go, false);
            DestroySubtree(go);
            Transform parent = go.transform.m_parent;
            if (parent != null)
                parent.m_children.Remove(go.transform);
            go.transform.m_parent = null;
        }

        private static void DestroySubtree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b && b.m_awoken)
                    Send(b, "OnDestroy");
                Forget(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                DestroySubtree(child.gameObject);
            go.m_destroyed = true;
            s_gameObjects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                DestroyGameObject(c.m_gameObject);
                return;
            }
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.m_awoken)
                    Send(b, "OnDestroy");
            }
            Forget(c);
            c.m_gameObject.m_components.Remove(c);
        }

        private static void Forget(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopRoutines(mb, r => true);
                CancelInvokes(mb, null);
            }
        }
        #endregion

        #region Instantiate support
        internal static void IntroduceCopies(GameObject root)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (s_deferDepth > 0)
                    s_deferred.Add(c);
                else
                    Introduce(c);
            }
        }

        internal static bool IsStubType(Type t)
        {
            return t.Assembly == s_stubAssembly;
        }
        #endregion
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            deltaTime = step;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            deltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    #region Yield instructions
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal int LastStepFrame;

        private float m_until = -1f;
        private bool m_realtime;
        private bool m_endOfFrame;
        private Coroutine m_waitRoutine;
        private AsyncOperation m_waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Root = routine;
            MethodName = methodName;
            Stack.Push(routine);
        }

        internal void ClearWait()
        {
            m_until = -1f;
            m_endOfFrame = false;
            m_waitRoutine = null;
            m_waitOperation = null;
        }

        internal void SetWait(object y)
        {
            if (y is WaitForSeconds ws)
            {
                m_until = Time.time + ws.m_Seconds;
                m_realtime = false;
            }
            else if (y is WaitForSecondsRealtime wr)
            {
                m_until = Time.realtimeSinceStartup + wr.m_Seconds;
                m_realtime = true;
            }
            else if (y is WaitForEndOfFrame)
                m_endOfFrame = true;
            else if (y is Coroutine co)
                m_waitRoutine = co;
            else if (y is AsyncOperation op)
                m_waitOperation = op;
        }

        internal bool Ready(bool endOfFramePhase)
        {
            if (m_endOfFrame)
                return endOfFramePhase;
            if (endOfFramePhase || LastStepFrame == Time.frameCount)
                return false;
            if (m_waitRoutine != null)
                return m_waitRoutine.Done;
            if (m_waitOperation != null)
                return m_waitOperation.isDone;
            if (m_until >= 0f)
                return (m_realtime ? Time.realtimeSinceStartup : Time.time) >= m_until - 1e-5f;
            return true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_work;

        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : (allowSceneActivation ? 0f : 0.9f); } }
        public bool allowSceneActivation { get; set; } = true;
    }
    #endregion

    internal static class ObjectCopier
    {
        private static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Copy(Object original, Transform parent, bool worldSpace, Pose? pose)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                Object asset = (Object)s_memberwiseClone.Invoke(original, null);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);

            Transform rt = root.transform;
            if (parent != null)
            {
                rt.m_parent = parent;
                parent.m_children.Add(rt);
                SceneManager.MoveHierarchy(root, parent.gameObject.m_scene, false);
            }
            if (pose.HasValue)
            {
                rt.position = pose.Value.position;
                rt.rotation = pose.Value.rotation;
            }
            else if (parent == null || worldSpace)
            {
                rt.position = srcRoot.transform.position;
                rt.rotation = srcRoot.transform.rotation;
            }

            PlayerLoop.IntroduceCopies(root);
            return original is GameObject ? (Object)root : (Object)map[original];
        }

        private static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            RectTransform t = new RectTransform();
            GameObject go = new GameObject(src.name, t, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_activeSelf = src.m_activeSelf;
            go.m_isPlaceholder = src.m_isPlaceholder;
            map[src] = go;
            map[src.transform] = t;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, t));
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddCopiedComponent(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.m_children)
            {
                if (child.m_destroyed)
                    continue;
                GameObject cc = CloneObject(child.gameObject, map, pairs);
                cc.transform.m_parent = t;
                t.m_children.Add(cc.transform);
            }
            return go;
        }

        // The stand-ins' own components (UI, renderers...) copy all their state; the game's components copy
        // their serialized fields, as Unity does. References into the copied hierarchy point at the copies.
        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Transform st)
            {
                Transform dt = (Transform)dst;
                dt.m_localPosition = st.m_localPosition;
                dt.m_localRotation = st.m_localRotation;
                dt.m_localScale = st.m_localScale;
                RectTransform sr = (RectTransform)st, dr = (RectTransform)dt;
                dr.sizeDelta = sr.sizeDelta;
                dr.anchorMax = sr.anchorMax;
                return;
            }
            if (src is Behaviour sb)
                ((Behaviour)dst).m_enabled = sb.m_enabled;

            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = PlayerLoop.IsStubType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stub && !PlayerLoop.IsSerialized(f))
                        continue;
                    if (f.IsInitOnly && !stub)
                        continue;
                    f.SetValue(dst, Repoint(f.GetValue(src), map));
                }
            }
        }

        private static object Repoint(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is Array arr)
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Repoint(copy.GetValue(i), map), i);
                return copy;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                map[value] = list;
                foreach (object o in (IList)value)
                    list.Add(Repoint(o, map));
                return list;
            }
            // Serialized plain objects (a UnityEvent, a [Serializable] class) are copied, not shared.
            if (vt.IsClass && vt != typeof(string) && !(value is Object) && !(value is Delegate)
                && (PlayerLoop.IsStubType(vt) || vt.IsSerializable))
            {
                object copy = s_memberwiseClone.Invoke(value, null);
                map[value] = copy;
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Repoint(f.GetValue(copy), map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex;
        public bool IsLoaded;
        public Action Build;
    }

    public struct Scene
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data) { m_data = data; }

        public string name { get { return m_data?.Name; } }
        public int buildIndex { get { return m_data?.BuildIndex ?? -1; } }
        public bool isLoaded { get { return m_data != null && m_data.IsLoaded; } }

        public GameObject[] GetRootGameObjects()
        {
            return SceneManager.Roots(m_data);
        }
    }

    public static class SceneManager
    {
        #region State
        private static readonly List<SceneData> s_registered = new List<SceneData>();
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        private static SceneData s_active;
        private static SceneData s_building;
        private static readonly SceneData s_dontDestroy = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, IsLoaded = true };
        private static readonly SceneData s_untitled = new SceneData { Name = "Untitled", BuildIndex = -1, IsLoaded = true };
        #endregion

        #region Stand-in API for the start
        public static void RegisterScene(string name, Action build)
        {
            s_registered.RemoveAll(s => s.Name == name);
            s_registered.Add(new SceneData { Name = name, BuildIndex = s_registered.Count, Build = build });
        }

        public static void LoadScene(string sceneName)
        {
            Load(sceneName, LoadSceneMode.Single);
        }
        #endregion

        #region Unity API
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_work = () => Load(sceneName, mode);
            s_operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return QueueUnload(s_loaded.FirstOrDefault(s => s.Name == sceneName), sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return QueueUnload(s_loaded.FirstOrDefault(s => s.BuildIndex == sceneBuildIndex), "#" + sceneBuildIndex);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(s_loaded.FirstOrDefault(s => s.Name == name));
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_data == null || !scene.m_data.IsLoaded)
            {
                Debug.LogError("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded");
                return false;
            }
            s_active = scene.m_data;
            return true;
        }
        #endregion

        #region Inside the stand-in
        internal static GameObject[] Roots(SceneData data)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in UnityEngine.PlayerLoop.AllGameObjects())
                if (go.m_scene == data && go.transform.m_parent == null)
                    roots.Add(go);
            return roots.ToArray();
        }

        private static AsyncOperation QueueUnload(SceneData data, string label)
        {
            if (data == null)
            {
                Debug.LogError("Scene to unload is invalid: " + label);
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            op.m_work = () => Unload(data);
            s_operations.Add(op);
            return op;
        }

        internal static void ProcessOperations()
        {
            foreach (AsyncOperation op in s_operations.ToArray())
            {
                if (!op.allowSceneActivation)
                    continue;
                s_operations.Remove(op);
                op.m_work();
                op.isDone = true;
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            SceneData reg = s_registered.FirstOrDefault(s => s.Name == sceneName);
            if (reg == null)
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been registered (SceneManager.RegisterScene)");
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_loaded.ToArray())
                    Unload(s);
                UnloadObjects(s_untitled);
            }
            SceneData data = new SceneData { Name = reg.Name, BuildIndex = reg.BuildIndex, Build = reg.Build, IsLoaded = true };
            s_loaded.Add(data);
            if (mode == LoadSceneMode.Single || s_active == null || s_active == s_untitled)
                s_active = data;

            SceneData previous = s_building;
            s_building = data;
            UnityEngine.PlayerLoop.BeginDeferred();
            try
            {
                data.Build?.Invoke();
            }
            finally
            {
                UnityEngine.PlayerLoop.EndDeferred(); // the deferred Awakes still make their objects in this scene
                s_building = previous;
            }
        }

        private static void Unload(SceneData data)
        {
            UnloadObjects(data);
            data.IsLoaded = false;
            s_loaded.Remove(data);
            if (s_active == data)
                s_active = s_loaded.FirstOrDefault() ?? s_untitled;
        }

        private static void UnloadObjects(SceneData data)
        {
            foreach (GameObject go in Roots(data))
                UnityEngine.PlayerLoop.DestroyGameObject(go);
        }

        internal static SceneData SceneForNewObject()
        {
            return s_building ?? s_active ?? s_untitled;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            MoveHierarchy(root, s_dontDestroy, root.m_isAsset);
        }

        internal static void MoveHierarchy(GameObject go, SceneData scene, bool isAsset)
        {
            go.m_scene = scene;
            go.m_isAsset = isAsset;
            foreach (Transform child in go.transform.m_children)
                MoveHierarchy(child.gameObject, scene, isAsset);
        }

        internal static void ResetScenes()
        {
            s_loaded.Clear();
            s_operations.Clear();
            s_active = null;
            s_building = null;
        }
        #endregion
    }
}
