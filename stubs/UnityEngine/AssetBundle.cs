// Stand-in for UnityEngine's AssetBundle and Resources (the engine is not on this machine): a
// bundle is a zip archive (the decrypted bytes); Resources are files under <dataPath>/Resources.
// StandIn.Assets turns a file into an asset by its extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        bool unloaded;

        /// <summary>Null when the bytes are not a zip archive.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            // This stub reads only a zip archive, while Unity reads its own asset bundle format.
            if (binary == null || binary.Length < 4 || binary[0] != 'P' || binary[1] != 'K') return null;
            try
            {
                var b = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                        using (var s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            b.files[e.FullName] = ms.ToArray();
                        }
                return b;
            }
            catch (InvalidDataException) { return null; }
        }

        public string[] GetAllAssetNames() { return files.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

        public bool Contains(string name) { return !unloaded && Entry(name) != null; }

        /// <summary>The file whose name without extension is the asset name (any case).</summary>
        string Entry(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var n = name.ToLowerInvariant();
            return files.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k).ToLowerInvariant() == n);
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded) return null;
            var entry = Entry(name);
            return entry == null ? null : Assets.Load(loaded, entry, () => files[entry], type);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects)
                foreach (var a in loaded.Values) a.destroyed = true;
            loaded.Clear();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Forget() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Reads &lt;dataPath&gt;/Resources/&lt;path&gt;.&lt;ext&gt;; null when absent or of another kind.</summary>
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(Application.dataPath, "Resources");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, path + ".*")
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path && Assets.KindFor(f, type) != null);
            return file == null ? null : Assets.Load(cache, file, () => File.ReadAllBytes(file), type);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing in this stub and hands back an operation already done, while Unity
            // frees unused assets in the background.
            return new AsyncOperation { m_isDone = true };
        }
    }
}
