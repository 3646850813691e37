// Unity stand-in (player support): counts the HttpClient requests running in this process, so that the player's
// commands wait for network replies however the game sends them (WWW or its own HttpClient calls).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    internal static class NetWatch
    {
        static int running;
        static long lastEnd;   // Stopwatch ticks of the last request's end
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static IDisposable all;

        internal static void Start()
        {
            if (all != null) return;
            all = DiagnosticListener.AllListeners.Subscribe(new Listeners());
            // The first HttpClient request of a process is slow to start (the HTTP stack is compiled on first use), too
            // slow for a command's short wait to see it begin: one request to a closed loopback port warms it up.
            System.Threading.Tasks.Task.Run(async () =>
            {
                try { using (var c = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(2) }) await c.GetAsync("http://127.0.0.1:9/"); }
                catch (Exception) { }
            });
        }
        /// <summary>True while a request runs, and for a short real time after one ended (its body is still being read).</summary>
        internal static bool Busy => Volatile.Read(ref running) > 0 || clock.ElapsedTicks - Interlocked.Read(ref lastEnd) < Stopwatch.Frequency / 20;

        class Listeners : IObserver<DiagnosticListener>
        {
            public void OnNext(DiagnosticListener l)
            {
                if (l.Name == "HttpHandlerDiagnosticListener")
                    l.Subscribe(new Events(), (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }
            public void OnError(Exception e) { }
            public void OnCompleted() { }
        }
        class Events : IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref running);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref running);
                    Interlocked.Exchange(ref lastEnd, clock.ElapsedTicks);
                    UnityPlayer.Post(() => { });
                }
            }
            public void OnError(Exception e) { }
            public void OnCompleted() { }
        }
    }
}
