// Unity stand-in: Application, Screen, SystemInfo, Handheld, Caching, Profiler and the platform enums.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class Application
    {
        /// <summary>
        /// Unity reports the platform the player actually runs on; this stub gives Android only
        /// when the GAME_PLATFORM environment variable equals "Android" (case ignored), and
        /// WindowsEditor otherwise.
        /// </summary>
        public static RuntimePlatform platform =>
            string.Equals(Environment.GetEnvironmentVariable("GAME_PLATFORM"), "Android", StringComparison.OrdinalIgnoreCase) ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor;
        /// <summary>Always the editor in play mode (GAME_PLATFORM=Android changes only the platform, for the Android-only paths).</summary>
        public static bool isEditor => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "5.6.0f3";
        public static string productName => "Game";
        public static string companyName => "Game";
        public static string identifier => "com.game.client";
        public static string bundleIdentifier => identifier;
        /// <summary>
        /// The language and reachability are fixed values here, while Unity reports those of the
        /// device.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isQuitting { get; internal set; }
        public static event Action quitting;

        public static string dataPath => Path.GetDirectoryName(Resources.Root.TrimEnd('/', '\\')) ?? ".";
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath { get { var p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; } }
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            quitting?.Invoke();
            foreach (var b in Engine.behaviours.ToArray()) if (!b.destroyed) Engine.CallMessage(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            UnityPlayer.quitRequested = true;
        }
        /// <summary>
        /// The URL is only printed, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => UnityPlayer.Print("OpenURL " + url);
        [Obsolete] public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static int loadedLevel => 0;
        [Obsolete] public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) => SetResolution(w, h, full);
    }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
        /// <summary>
        /// Unity derives this from the device; this stub takes GAME_DEVICE_ID if set, else a GUID
        /// stored once in the device_id file under persistentDataPath, else a name built from the
        /// machine name when file access throws IOException.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(env)) return env;
                var f = Path.Combine(Application.persistentDataPath, "device_id");
                try
                {
                    if (File.Exists(f)) { var s = File.ReadAllText(f).Trim(); if (s.Length > 0) return s; }
                    var id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(f, id);
                    return id;
                }
                catch (IOException) { return "device-" + Environment.MachineName; }
            }
        }
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "Null Device";
        public static string processorType => "CPU";
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class Handheld
    {
        public static void Vibrate() { }
        public static bool PlayFullScreenMovie(string path) => PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor) => PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            UnityPlayer.Print("movie " + path);
            return true;
        }
    }

    public static class Caching
    {
        public static bool ready => true;
        public static bool enabled { get; set; } = true;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        /// <summary>
        /// Nothing is deleted and true is always returned, whereas Unity clears its asset bundle
        /// cache.
        /// </summary>
        public static bool CleanCache() => true;
        public static bool ClearCache() => true;
    }

    public static class Profiler
    {
        public static bool enabled { get; set; }
        /// <summary>
        /// These read the .NET managed heap, not Unity's native memory, and the uint versions are
        /// capped at uint.MaxValue.
        /// </summary>
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes);
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}
