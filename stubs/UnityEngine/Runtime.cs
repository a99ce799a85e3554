// Stand-in of the Unity engine: Time, Input/Touch, Screen, Application, PlayerPrefs, Debug and the
// editor-only drawing (Gizmos, Debug.DrawLine, GeometryUtility), which draw nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class Time
{
    internal static double s_time, s_unscaledTime;
    internal static float s_deltaTime, s_unscaledDeltaTime;
    static float s_timeScale = 1f;

    public static float time => (float)s_time;
    public static float deltaTime => s_deltaTime;
    public static float unscaledDeltaTime => s_unscaledDeltaTime;
    public static float timeScale { get => s_timeScale; set => s_timeScale = Math.Max(0f, value); }
}

public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

public struct Touch
{
    internal int m_fingerId;
    internal Vector2 m_position;
    internal TouchPhase m_phase;
    public int fingerId => m_fingerId;
    public Vector2 position => m_position;
    public TouchPhase phase => m_phase;
}

public static class Input
{
    internal static readonly List<Touch> s_touches = new List<Touch>();
    public static bool multiTouchEnabled { get; set; } = true;
    public static int touchCount => s_touches.Count;
    public static Touch GetTouch(int index) => s_touches[index];

    // Host: finger 0 goes down, moves or lifts at a screen point.
    internal static void Set(Vector2 position, TouchPhase phase)
    {
        var t = new Touch { m_fingerId = 0, m_position = position, m_phase = phase };
        if (s_touches.Count > 0) s_touches[0] = t; else s_touches.Add(t);
    }

    // After a frame a Began/Moved finger is held (Stationary) and a lifted one is gone.
    internal static void Age()
    {
        for (int i = s_touches.Count - 1; i >= 0; i--)
        {
            Touch t = s_touches[i];
            if (t.m_phase == TouchPhase.Ended || t.m_phase == TouchPhase.Canceled) { s_touches.RemoveAt(i); continue; }
            t.m_phase = TouchPhase.Stationary;
            s_touches[i] = t;
        }
    }
}

public static class Screen
{
    internal static int s_width = 480, s_height = 800;
    public static int width => s_width;
    public static int height => s_height;
}

public static class Application
{
    internal static string s_persistentDataPath, s_temporaryCachePath;
    public static string persistentDataPath => s_persistentDataPath;
    public static string temporaryCachePath => s_temporaryCachePath;
}

// Values live in PlayerPrefs.json under Application.persistentDataPath (in memory only until the
// host has set that path), written on every change.
public static class PlayerPrefs
{
    static readonly object s_lock = new object();
    static Dictionary<string, string> s_values;

    static string FilePath => Application.persistentDataPath == null ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    internal static void Unload() { lock (s_lock) s_values = null; }

    static Dictionary<string, string> Values
    {
        get
        {
            if (s_values == null)
            {
                string path = FilePath;
                s_values = path != null && File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            return s_values;
        }
    }

    static void Put(string key, string typedValue)
    {
        lock (s_lock)
        {
            if (typedValue == null) Values.Remove(key); else Values[key] = typedValue;
            Save();
        }
    }

    static string Take(string key, char type)
    {
        lock (s_lock)
            return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null;
    }

    static void Save()
    {
        lock (s_lock)
        {
            string path = FilePath;
            if (path == null || s_values == null) return;
            File.WriteAllText(path, JsonSerializer.Serialize(s_values));
        }
    }

    public static void SetString(string key, string value) => Put(key, "s:" + value);
    public static string GetString(string key, string defaultValue = "") => Take(key, 's') ?? defaultValue;
    public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }
    public static void DeleteKey(string key) => Put(key, null);
}

public static class Debug
{
    static string Text(object message) => message == null ? "Null" : message.ToString();
    public static void Log(object message) => Console.Out.WriteLine(Text(message));
    public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
    public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
    public static void LogException(Exception exception) => Console.Out.WriteLine("Error: " + exception);
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
}

public static class Gizmos
{
    public static Color color { get; set; } = Color.white;
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawWireSphere(Vector3 center, float radius) { }
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
}

public static class GeometryUtility
{
    // The six planes (left, right, bottom, top, near, far) of an orthographic camera, normals inward.
    public static Plane[] CalculateFrustumPlanes(Camera camera)
    {
        Transform t = camera.transform;
        Vector3 p = t.position, right = t.right, up = t.up, fwd = t.rotation * Vector3.forward;
        float h = camera.orthographicSize, w = h * camera.aspect, near = 0.3f, far = 1000f;
        return new[]
        {
            new Plane(right, p - right * w), new Plane(-right, p + right * w),
            new Plane(up, p - up * h), new Plane(-up, p + up * h),
            new Plane(fwd, p + fwd * near), new Plane(-fwd, p + fwd * far),
        };
    }
}
