/*
 * Times the span from construction to Dispose, so a using-block measures its own body; Dispose
 * stops the clock and logs when log is set.
 */
using System;
using System.Diagnostics;

namespace Mosframe
{
    /// <summary> Times a using-block and logs the elapsed time when it ends. </summary>
    public class xStopWatch : IDisposable
    {
        readonly Stopwatch watch = Stopwatch.StartNew();
        readonly string name;
        readonly bool log;

        public xStopWatch(int depth, string name, bool start = true, bool log = true)
        {
            this.name = name;
            this.log = log;
            if (!start) watch.Stop();
        }

        public double ElapsedSeconds { get { return watch.Elapsed.TotalSeconds; } }

        public void Dispose()
        {
            watch.Stop();
            // Seconds to three decimals, e.g. 1.23456 s gives "[name] 1.235s".
            if (log) xDebug.Log("[" + name + "] " + watch.Elapsed.TotalSeconds.ToString("0.000") + "s");
        }
    }
}
