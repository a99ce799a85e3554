// Stand-in of the Unity engine: the player loop (activity, messages, frame order, destruction) and
// EngineHost, the small host API the start program and the tests drive it with (not Unity surface).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine;

public static class EngineHost
{
    // Sets Application.persistentDataPath = dataPath, Application.temporaryCachePath = dataPath/cache
    // (created) and the screen size; PlayerPrefs are (re)loaded from the file under dataPath on next access.
    public static void Setup(string dataPath, int screenWidth = 480, int screenHeight = 800)
    {
        dataPath = Path.GetFullPath(dataPath);
        Directory.CreateDirectory(dataPath);
        Application.s_persistentDataPath = dataPath;
        Application.s_temporaryCachePath = Path.Combine(dataPath, "cache");
        Directory.CreateDirectory(Application.s_temporaryCachePath);
        Screen.s_width = screenWidth;
        Screen.s_height = screenHeight;
        PlayerPrefs.Unload();
    }

    // One frame of `seconds` real time: pending Starts, Update, coroutines, LateUpdate, 2D trigger
    // contacts, Animator events, audio, then touch phases age.
    public static void Step(float seconds) => Engine.Step(seconds);

    // Destroys every object, clears touches, resets Time, drops the in-memory PlayerPrefs.
    public static void Clear() => Engine.Clear();

    // Touch 0 for the next Step: Began, Moved or Ended (or Canceled) at a screen point.
    public static void Touch(Vector2 screenPosition, TouchPhase phase) => Input.Set(screenPosition, phase);
}

internal static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Component> components = new List<Component>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static long frame;
    static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

    internal static Component Create(Type type, GameObject go)
    {
        if (type == typeof(Transform)) throw new ArgumentException("A GameObject has exactly one Transform");
        var c = (Component)Activator.CreateInstance(type, true);
        c.m_gameObject = go;
        go.m_components.Add(c);
        return c;
    }

    internal static void Register(Component c) => components.Add(c);

    // Brings every component below `go` in line with its activity: Awake the first time it is
    // active in the hierarchy, OnEnable/OnDisable on every change, coroutines stop when inactive.
    internal static void Refresh(GameObject go)
    {
        foreach (Component c in go.m_components.ToArray()) RefreshComponent(c);
        foreach (Transform child in go.transform.m_children.ToArray()) Refresh(child.m_gameObject);
    }

    internal static void RefreshComponent(Component c)
    {
        if (!(c is Behaviour b) || b.m_destroyed) return;
        GameObject go = b.m_gameObject;
        if (go.activeInHierarchy && !b.m_awoken)
        {
            b.m_awoken = true;
            if (b is MonoBehaviour) Call(b, "Awake");
        }
        bool want = b.m_enabled && go.activeInHierarchy;
        if (want != b.m_notifiedActive)
        {
            b.m_notifiedActive = want;
            b.EngineActive(want);
        }
        if (!go.activeInHierarchy && b is MonoBehaviour m && m.m_coroutines.Count > 0) m.StopAllCoroutines();
    }

    internal static void Destroy(Object obj)
    {
        if (obj is null || obj.m_destroyed) return;
        if (obj is GameObject go)
        {
            go.m_dying = true;
            Refresh(go);
            MarkDestroyed(go);
            go.transform.m_parent?.m_children.Remove(go.transform);
            go.transform.m_parent = null;
        }
        else if (obj is Transform)
            Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
        else if (obj is Component c)
        {
            if (c is Behaviour b)
            {
                b.m_enabled = false;
                RefreshComponent(b);
                if (b is MonoBehaviour m) m.StopAllCoroutines();
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
            components.Remove(c);
        }
        else obj.m_destroyed = true;
    }

    static void MarkDestroyed(GameObject go)
    {
        foreach (Transform child in go.transform.m_children.ToArray()) MarkDestroyed(child.m_gameObject);
        foreach (Component c in go.m_components)
        {
            c.m_destroyed = true;
            components.Remove(c);
        }
        go.m_destroyed = true;
        objects.Remove(go);
    }

    internal static void Clear()
    {
        foreach (GameObject go in objects.ToArray())
            if (!go.m_destroyed && go.transform.m_parent is null) Destroy(go);
        objects.Clear();
        components.Clear();
        coroutines.Clear();
        Physics2DLoop.Clear();
        Input.s_touches.Clear();
        Time.s_time = Time.s_unscaledTime = 0;
        Time.s_deltaTime = Time.s_unscaledDeltaTime = 0;
        Time.timeScale = 1f;
        frame = 0;
        PlayerPrefs.Unload();
    }

    internal static void Step(float seconds)
    {
        frame++;
        Time.s_unscaledDeltaTime = seconds;
        Time.s_deltaTime = seconds * Time.timeScale;
        Time.s_time += Time.s_deltaTime;
        Time.s_unscaledTime += seconds;

        foreach (Component c in components.ToArray())
            if (c is MonoBehaviour m && !m.m_destroyed && !m.m_started && m.isActiveAndEnabled)
            {
                m.m_started = true;
                Call(m, "Start");
            }
        RunPhase("Update");
        foreach (Coroutine co in coroutines.ToArray())
            if (!co.m_done && co.Ready()) co.Advance();
        RunPhase("LateUpdate");
        Physics2DLoop.Step();
        foreach (Component c in components.ToArray())
            if (c is Animator a && !a.m_destroyed) a.Tick(Time.deltaTime);
        foreach (Component c in components.ToArray())
            if (c is AudioSource s && !s.m_destroyed) s.Tick();
        Input.Age();
    }

    static void RunPhase(string message)
    {
        foreach (Component c in components.ToArray())
            if (c is MonoBehaviour m && !m.m_destroyed && m.m_started && m.isActiveAndEnabled) Call(m, message);
    }

    // The script's own method of that name (private or public, in the script's class or a base
    // class below MonoBehaviour) taking no argument or one.
    internal static MethodInfo Find(Type type, string name)
    {
        if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { found = mi; break; }
        s_methods[(type, name)] = found;
        return found;
    }

    internal static bool Call(Component c, string name, object arg = null)
    {
        MethodInfo mi = Find(c.GetType(), name);
        if (mi == null) return false;
        try { mi.Invoke(c, mi.GetParameters().Length == 1 ? new[] { arg } : null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        return true;
    }

    internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
    {
        if (go == null || !go.activeInHierarchy) return;
        bool received = false;
        foreach (Component c in go.m_components.ToArray())
            if (c is MonoBehaviour && !c.m_destroyed) received |= Call(c, name, value);
        if (!received && options == SendMessageOptions.RequireReceiver)
            Debug.LogError("SendMessage " + name + " has no receiver!");
    }
}
