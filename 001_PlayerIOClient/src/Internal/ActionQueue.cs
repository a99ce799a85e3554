using System;
using System.Collections;
using System.Collections.Concurrent;
using UnityEngine;

namespace PlayerIOClient.Internal
{
    /// <summary>
    /// Runs the client's coroutines on one hidden GameObject and, each frame, the actions other
    /// threads hand in, so every callback runs in the engine's main loop.
    /// </summary>
    internal static class ActionQueue
    {
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static ActionQueueRunner runner;

        // Main thread only.
        public static void Enqueue(IEnumerator coroutine)
        {
            Runner().StartCoroutine(coroutine);
        }

        // Any thread; runs on the main loop's next frame.
        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        // Main thread only; the object must exist before other threads post. A new object (after the engine destroyed the old one) drops what was posted before.
        public static MonoBehaviour Runner()
        {
            if (runner == null)
            {
                Action stale;
                while (posted.TryDequeue(out stale)) { }
                var host = new GameObject("PlayerIO ActionQueue");
                host.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<ActionQueueRunner>();
            }
            return runner;
        }

        internal class ActionQueueRunner : MonoBehaviour
        {
            private void Update()
            {
                Action action;
                while (posted.TryDequeue(out action))
                {
                    try { action(); }
                    catch (Exception e) { Debug.LogError(e.ToString()); }
                }
            }
        }
    }
}
