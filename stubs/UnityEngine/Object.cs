// Stand-in of the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// script attributes. Activity, messages and the frame loop live in EngineHost.cs; cloning in
// Instantiate.cs; Transform in Transform.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Only None and HideInHierarchy exist here. Unity's HideFlags has further flags, such as
/// HideInInspector and DontSave.
/// </summary>
public enum HideFlags { None = 0, HideInHierarchy = 1 }
public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute
{
    /// <summary>
    /// This stub holds only one required type. Unity's RequireComponent can also take two or three
    /// types in one attribute (m_Type1, m_Type2).
    /// </summary>
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
}
public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
public sealed class ExecuteInEditMode : Attribute { }
public sealed class SerializeField : Attribute { }

public class Object
{
    static int s_nextId;
    internal readonly int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
    internal bool m_destroyed;
    string m_name = "";

    public virtual string name { get => m_name; set => m_name = value ?? ""; }
    public HideFlags hideFlags { get; set; }

    static bool Dead(Object o) => o is null || o.m_destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);
    public override bool Equals(object o) => o is Object u ? this == u : o == null && m_destroyed;
    public override int GetHashCode() => m_id;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static Object Instantiate(Object original) => Cloner.Clone(original);
    public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

    // Unity defers Destroy to the end of the frame; this stand-in destroys at once.
    public static void Destroy(Object obj) => Engine.Destroy(obj);
    public static void DestroyImmediate(Object obj) => Engine.Destroy(obj);
    // Every object survives "scene loads" here (there are none); EngineHost.Clear still destroys it.
    public static void DontDestroyOnLoad(Object target) { }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_activeSelf = true;
    internal bool m_dying;
    Transform m_transform;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name, params Type[] components) : this(name, true)
    {
        foreach (Type t in components) AddComponent(t);
    }
    internal GameObject(string name, bool register)
    {
        this.name = name;
        m_transform = new Transform();
        m_transform.m_gameObject = this;
        m_components.Add(m_transform);
        Engine.objects.Add(this);
        Engine.Register(m_transform);
    }

    public Transform transform => m_transform;
    public GameObject gameObject => this;
    /// <summary>
    /// Tags are free strings here, so setting or comparing a tag never checks it. Unity rejects
    /// tags that are not defined in the project's tag list.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public bool CompareTag(string tag) => this.tag == tag;

    public bool activeSelf => m_activeSelf;
    public bool activeInHierarchy => m_activeSelf && !m_dying && !m_destroyed
        && (m_transform.m_parent is null || m_transform.m_parent.m_gameObject.activeInHierarchy);
    public void SetActive(bool value)
    {
        // On a destroyed object this call is silently ignored, whereas Unity throws
        // MissingReferenceException.
        if (m_activeSelf == value || m_destroyed) return;
        m_activeSelf = value;
        Engine.Refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        // As in Unity, the bare script base class is not a component one can add: an error and null.
        if (type == typeof(MonoBehaviour)) { Debug.LogError("AddComponent: MonoBehaviour itself cannot be added"); return null; }
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
        Component c = Engine.Create(type, this);
        Engine.Register(c);
        Engine.RefreshComponent(c);
        return c;
    }

    public Component GetComponent(Type type)
    {
        foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
        return null;
    }
    public T GetComponent<T>()
    {
        foreach (Component c in m_components) if (c is T t) return t;
        return default;
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(this, includeInactive, list);
        return list.ToArray();
    }
    static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
    {
        if (!includeInactive && !go.activeInHierarchy) return;
        foreach (Component c in go.m_components) if (c is T t) list.Add(t);
        foreach (Transform child in go.m_transform.m_children) Collect(child.m_gameObject, includeInactive, list);
    }

    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        => Engine.SendMessage(this, methodName, value, options);

    // Unity 4 shortcuts.
    public Camera camera => GetComponent<Camera>();
    public Renderer renderer => GetComponent<Renderer>();
}

public class Component : Object
{
    internal GameObject m_gameObject;

    public GameObject gameObject => m_gameObject;
    public Transform transform => m_gameObject?.transform;
    public override string name { get => m_gameObject?.name; set { if (m_gameObject != null) m_gameObject.name = value; } }
    public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
    public bool CompareTag(string tag) => m_gameObject.tag == tag;

    public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
    public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        => Engine.SendMessage(m_gameObject, methodName, value, options);

    public Camera camera => GetComponent<Camera>();
    public Renderer renderer => GetComponent<Renderer>();

    // Hooks for the engine's own components (Unity does these natively).
    internal virtual void EngineActive(bool active) { }
    internal virtual void CopyFrom(Component source) { }
}

public class Behaviour : Component
{
    internal bool m_enabled = true;
    internal bool m_awoken, m_notifiedActive;

    public bool enabled
    {
        get => m_enabled;
        set { if (m_enabled == value) return; m_enabled = value; Engine.RefreshComponent(this); }
    }
    public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    internal override void CopyFrom(Component source) { m_enabled = ((Behaviour)source).m_enabled; }
}

public class MonoBehaviour : Behaviour
{
    internal bool m_started;
    internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        var co = new Coroutine(this, routine);
        m_coroutines.Add(co);
        Engine.coroutines.Add(co);
        co.Advance();
        return co;
    }
    public void StopAllCoroutines()
    {
        foreach (Coroutine co in m_coroutines.ToArray()) co.Stop();
    }

    internal override void EngineActive(bool active)
    {
        Engine.Call(this, active ? "OnEnable" : "OnDisable");
    }
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_seconds;
    public WaitForSeconds(float seconds) { m_seconds = seconds; }
}

// A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
public sealed class Coroutine : YieldInstruction
{
    readonly MonoBehaviour m_owner;
    readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
    object m_wait;
    long m_frame;
    double m_until;
    internal bool m_done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

    internal void Stop()
    {
        m_done = true;
        m_owner.m_coroutines.Remove(this);
        Engine.coroutines.Remove(this);
    }

    internal bool Ready()
    {
        if (Engine.frame < m_frame) return false;
        if (m_wait is WaitForSeconds) return Time.s_time >= m_until;
        if (m_wait is WWW w) return w.isDone;
        if (m_wait is Coroutine c) return c.m_done;
        return true;
    }

    // Runs the coroutine up to its next yield (or its end).
    internal void Advance()
    {
        while (!m_done)
        {
            if (m_owner == null || !m_owner.gameObject.activeInHierarchy) { Stop(); return; }
            IEnumerator top = m_stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); Stop(); return; }
            if (!more)
            {
                m_stack.Pop();
                if (m_stack.Count == 0) { Stop(); return; }
                continue;
            }
            object y = top.Current;
            if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
            m_wait = y;
            m_frame = Engine.frame + 1;
            if (y is WaitForSeconds s) m_until = Time.s_time + s.m_seconds;
            return;
        }
    }
}
