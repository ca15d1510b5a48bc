// Stand-in for UnityEngine's PlayerPrefs (the engine is not on this machine): a JSON file
// (playerprefs.json) under persistentDataPath, written through on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JValue> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, JValue> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, JValue>();
                    if (File.Exists(loadedFrom))
                        foreach (var p in JObject.Parse(File.ReadAllText(loadedFrom)).Properties())
                            if (p.Value is JValue v) values[p.Name] = v;
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        static void Set(string key, JValue v) { Values[key] = v; Save(); }

        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var o = new JObject();
            foreach (var p in Values) o[p.Key] = p.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, o.ToString());
        }
    }
}
