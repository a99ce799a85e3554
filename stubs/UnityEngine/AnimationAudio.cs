// Stand-in of the Unity engine: Animator (clip events declared by the host) and audio (AudioClip,
// AudioSource, AudioListener). No sound is made; each sound started writes "[sound] <clip name>".
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Animator : Behaviour
{
    sealed class Pending { public float left; public string method; }
    Dictionary<string, List<(float seconds, string method)>> m_events = new Dictionary<string, List<(float, string)>>();
    readonly List<Pending> m_pending = new List<Pending>();

    // Starts the clip of that trigger: its declared events become pending (replacing pending ones).
    // An inactive animator ignores triggers.
    public void SetTrigger(string name)
    {
        // A trigger with no declared events is ignored without a word here, whereas Unity logs a
        // warning for a parameter the controller does not have.
        if (!isActiveAndEnabled || !m_events.TryGetValue(name, out var list)) return;
        m_pending.Clear();
        foreach (var (seconds, method) in list) m_pending.Add(new Pending { left = seconds, method = method });
    }

    // Host API: `seconds` (scaled time) after SetTrigger(trigger), SendMessage(methodName) to this object.
    public void AddEvent(string trigger, float seconds, string methodName)
    {
        if (!m_events.TryGetValue(trigger, out var list)) m_events[trigger] = list = new List<(float, string)>();
        list.Add((seconds, methodName));
    }

    internal void Tick(float deltaTime)
    {
        if (!isActiveAndEnabled) { m_pending.Clear(); return; }
        var due = new List<Pending>();
        foreach (Pending p in m_pending) if ((p.left -= deltaTime) <= 0f) due.Add(p);
        due.Sort((x, y) => x.left.CompareTo(y.left));
        foreach (Pending p in due)
        {
            if (!m_pending.Remove(p)) continue;
            if (!isActiveAndEnabled) { m_pending.Clear(); return; }
            Engine.SendMessage(gameObject, p.method, null, SendMessageOptions.RequireReceiver);
        }
    }

    internal override void CopyFrom(Component source)
    {
        base.CopyFrom(source);
        foreach (var kv in ((Animator)source).m_events) m_events[kv.Key] = new List<(float, string)>(kv.Value);
    }
}

public sealed class AudioClip : Object
{
    public float length { get; private set; }

    // A silent clip of lengthSamples / frequency seconds.
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
}

public sealed class AudioListener : Behaviour { }

// Busy for the clip's length in real (unscaled) time, as audio is in Unity.
public sealed class AudioSource : Behaviour
{
    AudioClip m_clip;
    // A new clip ends whatever the source was doing.
    public AudioClip clip
    {
        get => m_clip;
        set { if (!ReferenceEquals(value, m_clip)) Stop(); m_clip = value; }
    }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public bool playOnAwake { get; set; } = true;

    bool m_playing, m_scheduled;
    double m_end, m_startAt, m_oneShotEnd;
    double m_pausedLeft = -1;

    static double Now => Time.s_unscaledTime;

    public bool isPlaying => isActiveAndEnabled && (m_scheduled || m_playing && (loop || Now < m_end) || Now < m_oneShotEnd);

    /// <summary>
    /// Activity is not checked here, unlike Unity, which refuses to play a disabled source and logs
    /// a warning. This source starts and logs its clip even while inactive, and isPlaying reports
    /// false only while it stays inactive.
    /// </summary>
    public void Play()
    {
        if (clip == null) return;
        m_scheduled = false;
        if (m_pausedLeft >= 0) { m_end = Now + m_pausedLeft; m_pausedLeft = -1; m_playing = true; return; }
        Begin(Now);
    }

    public void PlayDelayed(float delay)
    {
        if (clip == null) return;
        m_pausedLeft = -1;
        if (delay <= 0f) { Play(); return; }
        m_playing = false;
        m_scheduled = true;
        m_startAt = Now + delay;
    }

    public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
    {
        if (clip == null) return;
        Console.Out.WriteLine("[sound] " + clip.name);
        m_oneShotEnd = Math.Max(m_oneShotEnd, Now + clip.length);
    }

    public void Pause()
    {
        if (!isPlaying || m_scheduled) return;
        m_pausedLeft = loop ? 0 : m_end - Now;
        m_playing = false;
    }

    public void Stop() { m_playing = m_scheduled = false; m_pausedLeft = -1; }

    void Begin(double start)
    {
        m_playing = true;
        m_end = start + clip.length;
        Console.Out.WriteLine("[sound] " + clip.name);
    }

    internal void Tick()
    {
        if (m_scheduled && Now >= m_startAt && clip != null) { m_scheduled = false; Begin(m_startAt); }
    }

    internal override void EngineActive(bool active)
    {
        if (active && playOnAwake) Play();
        else if (!active) Stop();
    }

    internal override void CopyFrom(Component source)
    {
        base.CopyFrom(source);
        var s = (AudioSource)source;
        clip = s.clip; volume = s.volume; loop = s.loop; playOnAwake = s.playOnAwake;
    }
}
