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
            if (binary == null || binary.Length < 4 || binary[0] != 'P' || binary[1] != 'K') return null;
            try
            {
                var b = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            b.files[e.FullName.Replace('\\', '/')] = ms.ToArray();
                        }
                    }
                return b;
            }
            catch (InvalidDataException) { return null; }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        }

        public string[] GetAllAssetNames() { return files.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

        public bool Contains(string name) { return !unloaded && Entry(name) != null; }

        string Entry(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var n = name.Replace('\\', '/').ToLowerInvariant();
            foreach (var k in files.Keys)
            {
                var kl = k.ToLowerInvariant();
                if (kl == n || Path.GetFileNameWithoutExtension(kl) == n || Path.ChangeExtension(kl, null) == n) return k;
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded) return null;
            var entry = Entry(name);
            if (entry == null) return null;
            var kind = Assets.KindFor(entry, type);
            if (kind == null) return null;
            var key = entry + "|" + kind.Name;
            if (!loaded.TryGetValue(key, out var asset) || asset == null)
            {
                asset = Assets.Make(Path.GetFileNameWithoutExtension(entry), Path.GetExtension(entry), files[entry], kind);
                if (asset != null) loaded[key] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public Object[] LoadAllAssets()
        {
            return files.Keys.Select(k => LoadAsset(k, typeof(Object))).Where(a => a != null).ToArray();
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
            var full = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
            var folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder)) return null;
            var file = Directory.GetFiles(folder, Path.GetFileName(full) + ".*")
                .Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                .FirstOrDefault(f => Assets.KindFor(f, type) != null);
            if (file == null) return null;
            var kind = Assets.KindFor(file, type);
            var key = file + "|" + kind.Name;
            if (!cache.TryGetValue(key, out var asset) || asset == null)
            {
                asset = Assets.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file), kind);
                if (asset != null) cache[key] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }
}
