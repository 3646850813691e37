/*
 * Runs queued file downloads from the frame loop: Download wraps each request in an
 * xUnityHttpDownloader and queues it, and Update starts queued ones until ConcurrentCount are
 * running, then polls each running one. A finished one leaves the running list before its
 * callbacks run, and a successful one adds to DownloadCount and the static DownloadBytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// Runs file downloads (xUnityHttpDownloader), at most ConcurrentCount at a time, and calls
    /// their callbacks on the frame loop. Counts finished files and bytes for progress bars.
    /// </summary>
    public class xUnityDownloadManager : xMonoBehaviour
    {
        public static xUnityDownloadManager I;
        public static long DownloadBytes;

        public int ConcurrentCount = 4;
        public int DownloadCount;

        readonly Queue<xUnityHttpDownloader> waiting = new Queue<xUnityHttpDownloader>();
        readonly List<xUnityHttpDownloader> running = new List<xUnityHttpDownloader>();

        public static void AddDownloadBytes(long Bytes) { DownloadBytes += Bytes; }

        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        /// <summary>
        /// Counts queued and running downloads together, so it reaches 0 only after every download
        /// has ended or been cancelled.
        /// </summary>
        public int GetWaitingCount() { return waiting.Count + running.Count; }

        public xUnityHttpDownloader Download(bool Async, string URL, string FilePath, long FileSize = 0,
            Action<xUnityHttpDownloader, object> OnProgress = null, Action<xUnityHttpDownloader, object> OnStart = null,
            Action<xUnityHttpDownloader, object> OnCompleted = null, object Param = null)
        {
            var d = new xUnityHttpDownloader(URL, FilePath, FileSize) { OnProgress = OnProgress, OnCompleted = OnCompleted, Param = Param };
            waiting.Enqueue(d);
            // OnStart fires at enqueue time, before Update has started the download.
            if (OnStart != null) OnStart(d, Param);
            return d;
        }

        public void CancelAll()
        {
            foreach (var d in running) d.Cancel();
            waiting.Clear();
            running.Clear();
        }

        void Update()
        {
            while (running.Count < ConcurrentCount && waiting.Count > 0)
            {
                var d = waiting.Dequeue();
                running.Add(d);
                d.Start();
            }
            // Walks backwards so RemoveAt does not skip the entry after a removed one.
            for (int i = running.Count - 1; i >= 0; i--)
            {
                var d = running[i];
                if (!d.Update()) continue;
                // Removed before the callbacks, so a Download call from a callback only queues,
                // and that download starts on the next Update.
                running.RemoveAt(i);
                if (d.IsSuccess) { DownloadCount++; AddDownloadBytes(d.DownloadedBytes); }
                // OnProgress is called once, after the end, with the final state.
                if (d.OnProgress != null) d.OnProgress(d, d.Param);
                if (d.OnCompleted != null) d.OnCompleted(d, d.Param);
            }
        }
    }
}
