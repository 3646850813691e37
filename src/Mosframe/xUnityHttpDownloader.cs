/*
 * Fetches one URL with Unity's WWW and writes the reply body to a local file: Start opens the
 * request, and Update, polled each frame, does nothing until the request is done, then records the
 * error or writes the file and latches IsDone.
 */
using System;
using System.IO;
using UnityEngine;

namespace Mosframe
{
    /// <summary> Downloads one file through WWW into a local file; the manager polls Update. </summary>
    public class xUnityHttpDownloader
    {
        public class Configuration
        {
            public string RemoteFileName;
            public string LocalFileName;
            public long FileSize;
        }

        public Configuration Config = new Configuration();
        public bool IsSuccess;
        public bool IsDone;
        public string Error;
        public long DownloadedBytes;
        public object Param;
        public Action<xUnityHttpDownloader, object> OnProgress;
        public Action<xUnityHttpDownloader, object> OnCompleted;
        WWW www;

        public xUnityHttpDownloader(string RemoteFileName, string LocalFileName, long FileSize = 0)
        {
            Config.RemoteFileName = RemoteFileName;
            Config.LocalFileName = LocalFileName;
            Config.FileSize = FileSize;
        }

        public void Start() { www = new WWW(Config.RemoteFileName); }

        public void Cancel() { if (www != null) www.Dispose(); }

        /// <summary> True once the download has ended (the file is written on success). </summary>
        public bool Update()
        {
            // Before Start or while the request runs this returns false; after the end it returns
            // true without writing again.
            if (IsDone || www == null || !www.isDone) return IsDone;
            Error = www.error;
            if (string.IsNullOrEmpty(Error))
            {
                try
                {
                    var dir = Path.GetDirectoryName(Config.LocalFileName);
                    // A bare file name has no directory part, so nothing is created;
                    // CreateDirectory also accepts an existing folder.
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    File.WriteAllBytes(Config.LocalFileName, www.bytes);
                    DownloadedBytes = www.bytes.LongLength;
                    IsSuccess = true;
                }
                catch (Exception e) { Error = e.Message; }
            }
            // Set on failure too, so the manager drops failed downloads; callers tell them apart
            // by IsSuccess and Error.
            IsDone = true;
            return true;
        }
    }
}
