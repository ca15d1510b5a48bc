// Stand-in for UnityEngine's PlayerPrefs (the engine is not on this machine): a JSON file
// (playerprefs.json) under persistentDataPath, written through on every change. The game keeps ints only.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        /// <summary>
        /// Writes the file on every call, whereas Unity keeps changes in memory until Save or
        /// quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
    }
}
