using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mosframe
{
    /// <summary> Downloads one file over HTTP into a local file; reports progress and completion. </summary>
    public class xUnityHttpDownloader
    {
        public class Configuration
        {
            public string RemoteFileName;
            public string LocalFileName;
            public long FileSize;
        }

        static readonly HttpClient http = new HttpClient();

        public Configuration Config = new Configuration();
        public bool IsSuccess;
        public bool IsDone;
        public string Error;
        public long DownloadedBytes;
        public object Param;
        public Action<xUnityHttpDownloader, object> OnProgress;
        public Action<xUnityHttpDownloader, object> OnCompleted;

        public xUnityHttpDownloader(string RemoteFileName, string LocalFileName, long FileSize = 0)
        {
            Config.RemoteFileName = RemoteFileName;
            Config.LocalFileName = LocalFileName;
            Config.FileSize = FileSize;
        }

        /// <summary> Runs the download on a worker; poll IsDone (the manager calls the callbacks on the main loop). </summary>
        public Task Start()
        {
            return Task.Run(async () =>
            {
                try
                {
                    var bytes = await http.GetByteArrayAsync(Config.RemoteFileName);
                    var dir = Path.GetDirectoryName(Config.LocalFileName);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    File.WriteAllBytes(Config.LocalFileName, bytes);
                    DownloadedBytes = bytes.LongLength;
                    IsSuccess = true;
                }
                catch (Exception e)
                {
                    Error = e.Message;
                    IsSuccess = false;
                }
                IsDone = true;
            });
        }
    }
}
