// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, TextAsset.
// The frame loop that drives them is in CoreLoop.cs (see the comment at its top).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        #region State
        internal bool m_destroyed;
        private string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }
        #endregion

        #region Null semantics (a destroyed object compares equal to null)
        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive)
                return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCopier.Copy(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCopier.Copy(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)ObjectCopier.Copy(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCopier.Copy(original, null, true, new Pose(position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)ObjectCopier.Copy(original, parent, true, new Pose(position, rotation));
        }
        #endregion

        #region Destroy and find
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
                PlayerLoop.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
                PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in PlayerLoop.ActiveComponents())
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.ActiveComponents().OfType<T>().ToArray();
        }
        #endregion

        // Called once when the object is really destroyed (end of frame).
        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }
    }

    internal struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;
        public Pose(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }

    public sealed class GameObject : Object
    {
        #region State
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;

        // A blank made for an empty reference stands for scene content whose engine components aren't known here:
        // asked for one (an Animator, an Image...), it grows it.
        internal bool m_isPlaceholder;
        internal SceneData m_scene;
        private Transform m_transform;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return new Scene(m_scene); } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf)
                    return false;
                Transform p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        #endregion

        #region Construction
        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = SceneManager.SceneForNewObject();
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            PlayerLoop.Register(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        // Used by Instantiate: the copied transform replaces the default one.
        internal GameObject(string name, Transform transform, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            m_scene = SceneManager.SceneForNewObject();
            m_transform = transform;
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            PlayerLoop.Register(this);
        }
        #endregion

        #region Components
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
                return m_transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        internal void AddCopiedComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t)
                    return t;
            return (T)(object)GrowPlaceholderComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            return GrowPlaceholderComponent(type);
        }

        private Component GrowPlaceholderComponent(Type type)
        {
            if (!m_isPlaceholder || m_destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(GameObject).Assembly)
                return null;
            return AddComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (T t in EnumerateInChildren<T>(includeInactive))
                return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return EnumerateInChildren<T>(includeInactive).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        internal IEnumerable<T> EnumerateInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (Component c in m_components.ToArray())
                if (!c.m_destroyed && c is T t)
                    yield return t;
            foreach (Transform child in m_transform.m_children.ToArray())
                foreach (T t in child.gameObject.EnumerateInChildren<T>(includeInactive))
                    yield return t;
        }
        #endregion

        #region Activation
        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (wasActive != activeInHierarchy)
                PlayerLoop.HierarchyActivationChanged(this, !wasActive);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.AllGameObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
        #endregion

        internal override void DestroyNow()
        {
            PlayerLoop.DestroyGameObject(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            PlayerLoop.DestroyComponent(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_enableCalled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                PlayerLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !m_destroyed && m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, null);
            PlayerLoop.StartRoutine(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FindMethod(methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
            PlayerLoop.StartRoutine(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            PlayerLoop.StopRoutines(this, c => c.Root == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                PlayerLoop.StopRoutines(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.StopRoutines(this, c => c.MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopRoutines(this, c => true);
        }
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            PlayerLoop.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvokes(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.IsInvoking(this, methodName);
        }
        #endregion

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal MethodInfo FindMethod(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    return m;
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            MethodInfo m = PlayerLoop.FindMessage(type, "Awake");
            if (m != null)
                m.Invoke(so, null);
            m = PlayerLoop.FindMessage(type, "OnEnable");
            if (m != null)
                m.Invoke(so, null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
    }
}
