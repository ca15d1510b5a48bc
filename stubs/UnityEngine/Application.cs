// Stand-in for UnityEngine's platform classes (the engine is not on this machine): Application
// (paths, language, reachability, platform from StandIn.Settings; Quit; the log event), Screen,
// SystemInfo, Time (simulated) and their enums.
using StandIn;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
        Hungarian = 18
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // The device's data folder is always there: it is made on first use.
        public static string persistentDataPath { get { return System.IO.Directory.CreateDirectory(Settings.persistentDataPath).FullName; } }
        public static string dataPath { get { return Settings.dataPath; } }
        public static string streamingAssetsPath { get { return System.IO.Path.Combine(Settings.dataPath, "StreamingAssets"); } }
        public static SystemLanguage systemLanguage { get { return Settings.systemLanguage; } }
        public static NetworkReachability internetReachability { get { return Settings.internetReachability; } }
        public static RuntimePlatform platform { get { return Settings.platform; } }
        public static string identifier { get { return Settings.identifier; } }

        public static void Quit()
        {
            // In this stub Quit only sets Engine.QuitRequested, while Unity closes the running
            // player.
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1080;
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, while Unity reports the size of the current screen
        /// or window.
        /// </summary>
        public static int height { get; } = 1920;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which answers by what the device's graphics
        /// support.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    public static class Time
    {
        public static float deltaTime { get { return World.FrameTime; } }
    }
}
