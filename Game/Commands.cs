using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Typed commands over a built scene: touch X Y, move X Y, release, swipe up|down|left|right,
/// wait N, click NAME, screen, quit. Frames are 1/30 s; with pacing on they follow real time.
/// </summary>
public class Commands
{
    public const float FrameTime = 1f / 30f;

    public readonly Scene Scene;
    public bool Pacing;
    public bool Quit;

    readonly Stopwatch m_clock = Stopwatch.StartNew();
    long m_frames;

    public Commands(Scene scene, bool pacing = false)
    {
        Scene = scene;
        Pacing = pacing;
    }

    /// <summary>Runs every line of a script; returns all output lines.</summary>
    public List<string> RunScript(string script)
    {
        List<string> output = new List<string>();
        foreach (string line in script.Split('\n')) {
            if (Quit) break;
            output.AddRange(Run(line));
        }
        return output;
    }

    /// <summary>Runs one command; returns its output lines.</summary>
    public List<string> Run(string line)
    {
        List<string> o = new List<string>();
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return o;
        if (m_frames == 0) Frame(); // the scene's Starts run before anything is pressed
        try {
            switch (w[0]) {
                case "touch": EngineHost.Touch(Point(w), TouchPhase.Began); break;
                case "move": EngineHost.Touch(Point(w), TouchPhase.Moved); break;
                case "release": EngineHost.Touch(m_last, TouchPhase.Ended); break;
                case "swipe": Swipe(w[1]); break;
                case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "click": o.Add(Click(w[1])); break;
                case "screen": o.AddRange(Screen()); break;
                case "quit": Quit = true; break;
                default: o.Add("unknown command: " + w[0]); break;
            }
        } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
            o.Add("usage: touch X Y | move X Y | release | swipe up|down|left|right | wait SECONDS | click NAME | screen | quit");
        }
        return o;
    }

    Vector2 m_last;

    Vector2 Point(string[] w) => m_last = new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));

    /// <summary>One frame; with pacing, first sleeps until its real time comes.</summary>
    public void Frame()
    {
        if (Pacing) {
            int ahead = (int)(m_frames * FrameTime * 1000 - m_clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
            else if (ahead < -500) m_frames = (long)(m_clock.ElapsedMilliseconds / (FrameTime * 1000));
        }
        m_frames++;
        EngineHost.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
    }

    /// <summary>
    /// A quick swipe of touch 0 over three frames: began, moved 120 px, ended. Up/down start at the
    /// player's screen position (the touch also steers toward its x); left/right at the screen centre.
    /// </summary>
    public void Swipe(string direction)
    {
        Vector2 start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        if (LevelObstacle.m_player != null && Scene.Game.gameObject.activeInHierarchy)
            start = Scene.Camera.WorldToScreenPoint(LevelObstacle.m_player.getPosition());
        Vector2 d = direction == "up" ? new Vector2(0, 120) : direction == "down" ? new Vector2(0, -120)
            : direction == "left" ? new Vector2(-120, 0) : direction == "right" ? new Vector2(120, 0) : throw new FormatException();
        EngineHost.Touch(start, TouchPhase.Began);
        Frame();
        EngineHost.Touch(start + d, TouchPhase.Moved);
        Frame();
        EngineHost.Touch(m_last = start + d, TouchPhase.Ended);
        Frame();
    }

    /// <summary>Calls the button's handler if the button is enabled and shown.</summary>
    public string Click(string name)
    {
        if (!Scene.Buttons.TryGetValue(name, out var b)) return "no button " + name + "; buttons: " + string.Join(" ", Scene.Buttons.Keys);
        if (!Shown(b.button)) return name + ": not shown";
        if (!b.button.enabled || !b.button.isEnabled) return name + ": disabled";
        b.handler();
        return "clicked " + name;
    }

    static bool Shown(Component c) => c.gameObject.activeInHierarchy;

    /// <summary>Every shown label (name: text; leaderboard rows as row/name: text), the end message, open pop-ups and clickable buttons.</summary>
    public List<string> Screen()
    {
        List<string> o = new List<string>();
        foreach (UILabel l in Scene.Root.GetComponentsInChildren<UILabel>(true))
            if (l.enabled && Shown(l) && !string.IsNullOrEmpty(l.text))
                o.Add((l.transform.parent.GetComponent<TopPanelItemController>() != null ? l.transform.parent.name + "/" : "") + l.name + ": " + l.text);
        SpriteRenderer message = Scene.EndGame.m_endGameMessageSprite;
        if (Shown(Scene.EndGame) && Scene.EndGame.isEndGameAnimationEnded() && message.sprite != null) o.Add("message: " + message.sprite.name);
        List<string> open = new List<string>(), buttons = new List<string>();
        foreach (var p in Scene.PopUps) if (Shown(p.Value)) open.Add(p.Key);
        foreach (var b in Scene.Buttons) if (Shown(b.Value.button) && b.Value.button.enabled && b.Value.button.isEnabled) buttons.Add(b.Key);
        o.Add("open: " + (open.Count > 0 ? string.Join(" ", open) : "none"));
        o.Add("buttons: " + string.Join(" ", buttons));
        return o;
    }
}
