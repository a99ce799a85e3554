/*
 * Parses the options in pairs, points the network clients at the chosen servers, builds the scene
 * and then drives it. A background thread queues lines from standard input while the main thread
 * runs every queued command and then steps one paced frame, once per pass of the loop. Returns 2
 * on an unknown option, and 0 after quit or after input ends and the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: sets up the engine stand-in, builds the scene and runs frames in real time while it
/// reads commands from standard input (see Commands). Options: --data DIR, --api URL,
/// --room-host HOST, --room-port PORT, --fb-users FILE, --fb-user ID.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data"), api = "http://127.0.0.1:8180";
        string roomHost = "127.0.0.1", users = FindUsersFile(), user = null;
        int roomPort = 8184;
        // Options are read as name and value pairs; a last option with no value after it is
        // skipped, because the loop needs i + 1 in range. int.Parse throws on a port that is not a
        // number.
        for (int i = 0; i + 1 < args.Length; i += 2) {
            switch (args[i]) {
                case "--data": data = args[i + 1]; break;
                case "--api": api = args[i + 1]; break;
                case "--room-host": roomHost = args[i + 1]; break;
                case "--room-port": roomPort = int.Parse(args[i + 1]); break;
                case "--fb-users": users = args[i + 1]; break;
                case "--fb-user": user = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Directory.CreateDirectory(data);
        EngineHost.Setup(Path.GetFullPath(data));
        PlayerIOClient.PlayerIO.ApiEndpoint = api;
        GoogleCloudMessagingStandIn.ServerAddress = api;
        FacebookStandIn.UsersFile = users == null ? null : Path.GetFullPath(users);
        FacebookStandIn.UserId = user;

        Commands commands = new Commands(Scene.Build(roomHost, roomPort), pacing: true);
        // When input comes from a file or a pipe, each non-blank command is printed back with a ">
        // " prefix, so the output reads as a transcript.
        bool echo = Console.IsInputRedirected;
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool end = false;
        // Console.ReadLine blocks, so lines are read on their own thread while frames keep running
        // without input. IsBackground means this thread cannot keep the process alive after quit.
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
            Volatile.Write(ref end, true);
        }) { IsBackground = true }.Start();

        Console.WriteLine("commands: touch X Y | move X Y | release | swipe up|down|left|right | wait SECONDS | click NAME | screen | quit");
        while (!commands.Quit) {
            // end is read before the drain. Once it is true every line is already queued, so the
            // IsEmpty check after the drain cannot drop a late line.
            bool ended = Volatile.Read(ref end);
            while (!commands.Quit && lines.TryDequeue(out string line)) {
                if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
                foreach (string output in commands.Run(line)) Console.WriteLine(output);
            }
            if (ended && lines.IsEmpty) break;
            commands.Frame();
        }
        return 0;
    }

    /// <summary>The example users file of the Facebook stand-in, from here or a folder above.</summary>
    static string FindUsersFile()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
                string f = Path.Combine(d.FullName, "stubs", "Plugins", "example", "users.json");
                if (File.Exists(f)) return f;
            }
        return null;
    }
}
