using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The server stand-in on free loopback ports, its console lines kept.</summary>
sealed class TestServer : IDisposable
{
    public readonly int Api = FreePort(), Room = FreePort();
    readonly List<string> m_lines = new List<string>();
    readonly PlayerIOServer.Server m_server;

    public TestServer() { m_server = PlayerIOServer.Program.Start(Api, Room, l => { lock (m_lines) m_lines.Add(l); }); }

    public string[] Lines { get { lock (m_lines) return m_lines.ToArray(); } }

    public void Dispose() => m_server.Stop();

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}

/// <summary>One device: a data folder, the start's scene and commands, the console output it writes.</summary>
sealed class TestGame
{
    public readonly string Dir;
    public Scene Scene;
    public Commands C;
    public readonly StringWriter Output = new StringWriter();
    readonly TestServer m_server;

    static readonly string Root = Path.Combine(Path.GetTempPath(), "divetests-" + Environment.ProcessId);

    static TestGame()
    {
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
    }

    /// <summary>A new device with its own data folder; the example users are copied beside it, so
    /// avatar addresses are new to this test.</summary>
    public TestGame(string fbUser, TestServer server = null)
    {
        string home = Path.Combine(Root, Guid.NewGuid().ToString("N")), users = Path.Combine(home, "fb");
        Dir = Path.Combine(home, "data");
        string example = Path.GetDirectoryName(FindUp("stubs/Plugins/example/users.json"));
        Directory.CreateDirectory(Path.Combine(users, "avatars"));
        foreach (string f in Directory.GetFiles(example, "*", SearchOption.AllDirectories))
            File.Copy(f, Path.Combine(users, Path.GetRelativePath(example, f)));
        FacebookStandIn.UsersFile = Path.Combine(users, "users.json");
        FacebookStandIn.UserId = fbUser;
        m_server = server;
        Restart();
    }

    static string FindUp(string rel)
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, rel))) return Path.Combine(d.FullName, rel);
        throw new FileNotFoundException(rel);
    }

    /// <summary>Starts (again) on the same data folder, as a fresh launch of the game.</summary>
    public void Restart()
    {
        Console.SetOut(TextWriter.Synchronized(Output));
        EngineHost.Clear();
        EngineHost.Setup(Dir);
        PlayerIOClient.PlayerIO.ApiEndpoint = "http://127.0.0.1:" + (m_server?.Api ?? 9);
        GoogleCloudMessagingStandIn.ServerAddress = PlayerIOClient.PlayerIO.ApiEndpoint;
        Scene = Scene.Build("127.0.0.1", m_server?.Room ?? 9);
        C = new Commands(Scene);
        C.Run("wait 0.1");
    }

    public string Screen() => string.Join("\n", C.Screen());

    /// <summary>Opens the track from the menu's play button and closes how-to-play if it shows.</summary>
    public void Play(int level)
    {
        Scene.TopPanel.setActualLevel(level);
        C.Click("play");
        C.Run("wait 0.5");
        C.Click("closehowtoplay");
        C.Run("wait 0.5");
    }

    /// <summary>Steps 0.1 s at a time, letting the network threads run, until the condition holds (up to 10 s real time).</summary>
    public bool Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done()) {
            if (clock.Elapsed.TotalSeconds > 10) return false;
            C.Run("wait 0.1");
            Thread.Sleep(10);
        }
        return true;
    }

    /// <summary>Clicks connect and waits for the sign-in and the first leaderboard download.</summary>
    public void SignIn()
    {
        Assert.Equal("clicked connect", C.Click("connect"));
        Assert.True(Until(() => Screen().Contains("StateLabel: Updated")), "signed in and the first leaderboard downloaded");
    }
}
