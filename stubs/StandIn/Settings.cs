// Part of the engine stand-in: the values a device would give (paths, language, reachability,
// platform) and the host map for web requests. The player sets them; tests may too.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
    public static class Settings
    {
        public static string dataPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        static string m_persistentDataPath;
        /// <summary>Defaults to &lt;dataPath&gt;/persistent.</summary>
        public static string persistentDataPath
        {
            get { return m_persistentDataPath ?? Path.Combine(dataPath, "persistent"); }
            set { m_persistentDataPath = value; }
        }
        public static SystemLanguage systemLanguage = SystemLanguage.Japanese;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.example.visualnovel";
        /// <summary>URL host (or host:port) → host:port it is served from; such URLs are fetched over plain http.</summary>
        public static Dictionary<string, string> hostMap = new Dictionary<string, string>
        {
            { "001.app-site.example", "127.0.0.1:8765" },
        };
    }
}
