// Stand-in state of Amazon Cognito Sync (part of the Amazon stand-in): the syncs waiting for the
// next frame, whether syncs fail (a test's setting, or STANDIN_COGNITO_SYNC=fail at start), and the
// copy of each identity's datasets kept on this machine: one JSON file per identity
// ({"dataset": {"key": "value"}}) in Directory (STANDIN_COGNITO_DIR at start; by default
// "standin-cognito" in this machine's local application data, one service for every data folder,
// so another start or another device finds what an earlier one put).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace StandIn
{
    public static class CognitoSync
    {
        static readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>When set, every sync raises OnSyncFailure.</summary>
        public static bool Fails = string.Equals(Environment.GetEnvironmentVariable("STANDIN_COGNITO_SYNC"), "fail", StringComparison.OrdinalIgnoreCase);

        /// <summary>Folder of the identities' files; null for the default.</summary>
        public static string Directory = Environment.GetEnvironmentVariable("STANDIN_COGNITO_DIR");

        public static void Reset()
        {
            pending.Clear();
            Fails = false;
            Directory = null;
        }

        /// <summary>The file that keeps an identity's datasets ("provider/user").</summary>
        public static string FileOf(string identity)
        {
            var name = new StringBuilder();
            foreach (var c in identity)
            {
                name.Append(char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_');
            }
            var folder = string.IsNullOrEmpty(Directory)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "standin-cognito")
                : Directory;
            return Path.Combine(folder, name + ".json");
        }

        /// <summary>Runs the syncs queued before this call (called each frame by UnityInitializer's component).</summary>
        public static void RunPending()
        {
            var count = pending.Count;
            for (int i = 0; i < count; i++)
            {
                pending.Dequeue()();
            }
        }

        internal static void Enqueue(Action sync)
        {
            pending.Enqueue(sync);
        }

        internal static Dictionary<string, string> Read(string identity, string dataset)
        {
            var all = ReadAll(identity);
            Dictionary<string, string> records;
            return all.TryGetValue(dataset, out records) ? records : new Dictionary<string, string>();
        }

        internal static void Write(string identity, string dataset, Dictionary<string, string> records)
        {
            var all = ReadAll(identity);
            all[dataset] = records;
            var file = FileOf(identity);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(all, Formatting.Indented));
        }

        static Dictionary<string, Dictionary<string, string>> ReadAll(string identity)
        {
            var file = FileOf(identity);
            if (!File.Exists(file))
            {
                return new Dictionary<string, Dictionary<string, string>>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))
                ?? new Dictionary<string, Dictionary<string, string>>();
        }
    }
}
