// Stand-in for the game's asset bundle build (Unity's BuildPipeline and the project's editor
// script are not on this machine): each folder under assets/ that directly holds files becomes a
// bundle named by its path below assets/ ("ui/common", "sound/bgm_012", "data"), a zip of its files
// (entry name = file name), encrypted with the game's own CalbeTia.Security.Cryptography and
// AppConfig's password and salt, so AssetBundleManager decrypts and loads it unchanged. Written to
// <outDir>/<bundle name> (no extension) with <outDir>/asset_list.json:
// {"assets":[{"name":"ui/common","hash":"<md5 hex of the encrypted file>","size":1234}, ...]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace StandIn.Player
{
    public static class BundleBuilder
    {
        /// <summary>Fixed entry time, so the same files always give the same bundle (and hash).</summary>
        static readonly DateTimeOffset EntryTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        /// <summary>Builds every bundle of assetsDir into outDir and writes outDir/asset_list.json; returns the bundle names.</summary>
        public static string[] Build(string assetsDir, string outDir)
        {
            assetsDir = Path.GetFullPath(assetsDir);
            Directory.CreateDirectory(outDir);
            var list = new List<Entry>();
            foreach (var folder in Directory.GetDirectories(assetsDir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var files = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).ToArray();
                if (files.Length == 0) continue;
                var name = folder.Substring(assetsDir.Length).Replace('\\', '/').Trim('/');
                var bytes = CalbeTia.Security.Cryptography.Encrypt(Zip(files), AppConfig.assetBundlePassword, AppConfig.assetBundleSalt);
                var path = Path.Combine(outDir, name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
                list.Add(new Entry { name = name, hash = Md5(bytes), size = bytes.Length });
            }
            File.WriteAllText(Path.Combine(outDir, "asset_list.json"),
                JsonConvert.SerializeObject(new AssetList { assets = list }, Formatting.Indented), new UTF8Encoding(false));
            return list.Select(e => e.name).ToArray();
        }

        static byte[] Zip(string[] files)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var file in files)
                    {
                        var entry = zip.CreateEntry(Path.GetFileName(file), CompressionLevel.Optimal);
                        entry.LastWriteTime = EntryTime;
                        using (var s = entry.Open())
                        {
                            var data = File.ReadAllBytes(file);
                            s.Write(data, 0, data.Length);
                        }
                    }
                return ms.ToArray();
            }
        }

        /// <summary>Lower-case hex MD5 of the bytes (the hash asset_list.json gives for a bundle file).</summary>
        static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
        }

        class AssetList
        {
            public List<Entry> assets;
        }

        class Entry
        {
            public string name;
            public string hash;
            public long size;
        }
    }
}
