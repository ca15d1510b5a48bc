/*
 * Loads encrypted Unity asset bundles from local storage and hands out assets from them.
 * AssetBundleManager is a singleton cache keyed by bundle name. On a miss it reads the file under
 * assetBundlePath, decrypts it with the static password and salt, loads it from memory, and keeps
 * it until UnloadAssetBundle. AssetLoader sits in front of it: two replaceable delegates turn an
 * id array into a bundle name and an asset name, and it remembers the bundles it used so it can
 * unload them. InitializeStreamingAsset is a coroutine that copies packaged files into
 * assetBundlePath, where loading expects them.
 */
using CalbeTia.Object;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace CalbeTia {
    /// <summary>
    /// <para>アセットバンドルマネージャ</para>
    /// <para>読込済みアセットバンドルの管理を行う</para>
    /// </summary>
    public class AssetBundleManager : SingletonObject<AssetBundleManager>
    {
        /// <summary>
        /// アセットバンドル保存先
        /// </summary>
        static public string assetBundlePath = "/";

        /// <summary>
        /// 復号化のための呪文
        /// </summary>
        static public string password = string.Empty;

        /// <summary>
        /// 復号化のための呪文
        /// </summary>
        static public string salt = string.Empty;

        /// <summary>
        /// Keyed by the bundle name exactly as callers pass it (for example sound/se), with
        /// case-sensitive comparison. An entry exists only for bundles that loaded without error.
        /// </summary>
        protected Dictionary<string, AssetBundle> loadedAssetBundles;

        public AssetBundleManager()
        {
            this.loadedAssetBundles = new Dictionary<string, AssetBundle>();
        }

        /// <summary>
        /// ロード済みのアセットバンドルを参照
        /// </summary>
        static public Dictionary<string, AssetBundle> LoadedAssetBundles { get { return AssetBundleManager.I.loadedAssetBundles; } }

        /// <summary>
        /// <para>指定したアセットバンドルをロード</para>
        /// <para>既にロード済みの場合は、ロード済みのアセットバンドルを返す</para>
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        static public AssetBundle LoadAssetBundle(string assetBundleName)
        {
            // A hit returns the cached bundle without reading or decrypting again, so repeated
            // LoadAsset calls on one bundle cost one file read.
            if (AssetBundleManager.I.loadedAssetBundles.ContainsKey(assetBundleName))
            {
                return AssetBundleManager.I.loadedAssetBundles[assetBundleName];
            }

            var startTime = System.DateTime.Now;

            // The path always uses '/': with assetBundlePath P and name sound/se, the file read is
            // P/sound/se.
            var url = AssetBundleManager.assetBundlePath + Path.AltDirectorySeparatorChar + assetBundleName;

            // A missing file throws instead of returning null, so LoadAsset and Contains throw for
            // unknown bundles too.
            if (!System.IO.File.Exists(url))
            {
                throw new System.Exception($"not found asset bundle. name={assetBundleName},file={url}");
            }

            var bytes = File.ReadAllBytes(url);
            // The stored bytes are encrypted and must pass through Decrypt with the same password
            // and salt before Unity can parse them.
            bytes = CalbeTia.Security.Cryptography.Decrypt(bytes, AssetBundleManager.password, AssetBundleManager.salt);
            var assetBundle = AssetBundle.LoadFromMemory(bytes);

            // LoadFromMemory gives null for bytes it cannot parse. Nothing is cached in that case,
            // so the next call tries the file again.
            if (assetBundle == null)
            {
                throw new System.Exception($"load failed asset bundle. name={assetBundleName},file={url}");
            }

            AssetBundleManager.I.loadedAssetBundles[assetBundleName] = assetBundle;

            DebugUtil.ElapsedTime(startTime, "AssetBundleManager::LoadAssetBundle", $"name={assetBundleName}");

            // Writes every asset name in the new bundle as one indented line of a single log
            // entry.
            var names = assetBundle.GetAllAssetNames();
            var log = $"{assetBundleName}\n";
            foreach (var name in names)
            {
                log += "  " + name + "\n";
            }
            Debug.unityLogger.Log(log);
            return assetBundle;
        }

        /// <summary>
        /// <para>ロード済みのアセットバンドルを開放</para>
        /// <para>assetBundleName に null が指定された時は、ロード済みの全アセットバンドルが開放される</para>
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <param name="unloadAllLoadedObjects"></param>
        /// <returns></returns>
        static public bool UnloadAssetBundle(string assetBundleName = null, bool unloadAllLoadedObjects = false)
        {
            // An unknown name returns false and changes nothing; null skips this check and means
            // every cached bundle.
            if (assetBundleName != null)
            {
                if (!AssetBundleManager.I.loadedAssetBundles.ContainsKey(assetBundleName))
                {
                    return false;
                }
            }

            if (assetBundleName == null)
            {
                // 全て開放
                var names = new List<string>(AssetBundleManager.I.loadedAssetBundles.Keys);
                foreach (var name in names)
                {
                    // unloadAllLoadedObjects goes to AssetBundle.Unload: true also destroys assets
                    // already loaded from the bundle, and false leaves them alive.
                    AssetBundleManager.I.loadedAssetBundles[name].Unload(unloadAllLoadedObjects);
                    GameObject.Destroy(AssetBundleManager.I.loadedAssetBundles[name]);
                    AssetBundleManager.I.loadedAssetBundles.Remove(name);
                }
                AssetBundleManager.I.loadedAssetBundles.Clear();
            }
            else
            {
                AssetBundleManager.I.loadedAssetBundles[assetBundleName].Unload(unloadAllLoadedObjects);
                GameObject.Destroy(AssetBundleManager.I.loadedAssetBundles[assetBundleName]);
                AssetBundleManager.I.loadedAssetBundles.Remove(assetBundleName);
            }

            return true;
        }

        /// <summary>
        /// アセットバンドルからアセットを取得
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="assetBundleName"></param>
        /// <param name="assetName"></param>
        /// <returns></returns>
        static public T LoadAsset<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
        {
            var assetBundle = LoadAssetBundle(assetBundleName);
            var asset = assetBundle.LoadAsset<T>(assetName);
            if (asset == null)
            {
                throw new System.Exception($"fail load asset. assetBundle={assetBundleName},asset={assetName}");
            }

            // An unsupported sprite texture format only logs a warning; the asset is still
            // returned.
            if (asset.GetType().Name == "Sprite")
            {
                var texture = (asset as Sprite).texture;
                var format = texture.format;
                if (!SystemInfo.SupportsTextureFormat(format))
                {
                    Debug.unityLogger.LogWarning("AssetBundleManager", $"unsupport texture format. format={format},assetBundle={assetBundleName},assetName={assetName}");
                }
            }

            return asset;
        }

        /// <summary>
        /// 読込済みのアセットバンドルからアセットの存在を検査
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <param name="assetName"></param>
        /// <returns></returns>
        static public bool Contains(string assetBundleName, string assetName)
        {
            // Loads the bundle when needed, so a missing bundle file throws rather than returning
            // false.
            var assetBundle = LoadAssetBundle(assetBundleName);
            return assetBundle.Contains(assetName);
        }

        /// <summary>
        /// ストリーミングアセットから永続アセットの領域へコピー
        /// </summary>
        /// <returns></returns>
        static public IEnumerator InitializeStreamingAsset(string[] files, UnityAction callback, bool isOverride = false)
        {
            var totalTime = System.DateTime.Now;

            // アセットバンドルが格納されるディレクトリを作成
            if (!System.IO.Directory.Exists(AssetBundleManager.assetBundlePath))
            {
                System.IO.Directory.CreateDirectory(AssetBundleManager.assetBundlePath);
            }

            DebugUtil.ElapsedTime(totalTime, "AssetBundleManager::InitializeStreamingAsset", $"create directory");

            // アセットをコピー
            foreach (var file in files)
            {

                // Each entry is read from the Android folder under streaming assets and written to
                // the same relative path under assetBundlePath.
                var basePath = UnityEngine.Application.streamingAssetsPath + Path.AltDirectorySeparatorChar + "Android" + Path.AltDirectorySeparatorChar;
                var fromFile = basePath + file;
                var toFile = AssetBundleManager.assetBundlePath + Path.AltDirectorySeparatorChar + file;

                // Names containing '/' need their parent folder; for sound/se, the folder sound
                // under assetBundlePath is created before writing.
                if (file.Contains("/"))
                {
                    var toDir = Path.GetDirectoryName(toFile);
                    if (!System.IO.Directory.Exists(toDir))
                    {
                        System.IO.Directory.CreateDirectory(toDir);
                    }
                }

                // Existing copies are kept unless isOverride is true, so a normal run copies only
                // files not yet present.
                if (isOverride || !System.IO.File.Exists(toFile))
                {
                    var s = System.DateTime.Now;
                    // WWW is used for reading because streaming assets on Android sit inside the
                    // APK, where System.IO cannot open them. The empty loop waits until the read
                    // ends, so each copy finishes within the current frame.
                    var www = new WWW(fromFile);
                    while (!www.isDone) { }
                    // A read that reports an error writes nothing and raises nothing; the target
                    // is left as it was.
                    if (string.IsNullOrEmpty(www.error)) System.IO.File.WriteAllBytes(toFile, www.bytes);
                    www.Dispose();
                    DebugUtil.ElapsedTime(s, "AssetBundleManager::InitializeStreamingAsset", $"copy file : from={fromFile},to={toFile}");
                }

                // This is the only yield, so control returns to Unity once per file and the work
                // is spread over as many frames as there are files.
                yield return null;
            }

            DebugUtil.ElapsedTime(totalTime, "AssetBundleManager::InitializeStreamingAsset", string.Empty);
            
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Turns ids into names and loads through the shared AssetBundleManager cache. Both delegates
    /// can be replaced on each instance.
    /// </summary>
    public class AssetLoader
    {
        /// <summary>
        /// アセットバンドル名
        /// </summary>
        protected string assetBundleName;

        /// <summary>
        /// <para>アセットバンドル名取得用のデリゲート</para>
        /// <para>キー取得方法をカスタム化する場合、こちらのデリゲートを上書きして下さい</para>
        /// </summary>
        public System.Func<string[], string> AssetBundleNameDelegate;

        /// <summary>
        /// <para>アセット名取得用のデリゲート</para>
        /// <para>キー取得方法をカスタム化する場合、こちらのデリゲートを上書きして下さい</para>
        /// </summary>
        public System.Func<string[], string> AssetNameDelegate = (ids) => {
            // Default asset name: a single id is used as is, and several ids are joined with '-',
            // so ["a"] gives a and ["a","b"] gives a-b.
            return ids.Length == 1 ? ids[0] : string.Join("-", ids);
        };

        /// <summary>
        /// The bundle names this loader has loaded from, without duplicates; Unload() releases
        /// exactly these.
        /// </summary>
        protected List<string> loadedAssetBundle;

        public AssetLoader()
        {
            var type = this.GetType();

            // The default bundle name is the runtime type name with AssetLoader removed, in lower
            // case: BGMAssetLoader gives bgm, SEAssetLoader se, VoiceAssetLoader voice. The
            // default delegate ignores ids and reads this field when it is called.
            assetBundleName = type.Name.Replace("AssetLoader", string.Empty).ToLower();
            this.AssetBundleNameDelegate = (ids) => {
                return assetBundleName;
            };

            loadedAssetBundle = new List<string>();
        }

        /// <summary>
        /// アセットバンドル名取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string AssetBundleName(string id)
        {
            return AssetBundleName(new string[] { id });
        }

        /// <summary>
        /// アセットバンドル名取得
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string AssetBundleName(string[] ids)
        {
            return this.AssetBundleNameDelegate(ids);
        }

        /// <summary>
        /// アセット名取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string AssetName(string id)
        {
            return AssetName(new string[] { id });
        }

        /// <summary>
        /// アセット名取得
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string AssetName(string[] ids)
        {
            return this.AssetNameDelegate(ids);
        }

        public T Load<T>(string id) where T : UnityEngine.Object
        {
            return Load<T>(new string[] { id });
        }

        public T Load<T>(string[] ids) where T : UnityEngine.Object
        {
            var bundle = AssetBundleName(ids);
            // The name is recorded before the asset loads, so it stays listed even if LoadAsset
            // throws; UnloadAssetBundle later returns false for such uncached names.
            if (!this.loadedAssetBundle.Contains(bundle))
            {
                this.loadedAssetBundle.Add(bundle);
            }
            return AssetBundleManager.LoadAsset<T>(bundle, AssetName(ids));
        }

        public void Unload(string id)
        {
            Unload(new string[] { id });
        }

        public void Unload(string[] ids)
        {
            var bundle = AssetBundleName(ids);
            // The manager's cache is shared by name, so this releases the bundle for every loader
            // that resolves to the same name, with unloadAllLoadedObjects left false.
            AssetBundleManager.UnloadAssetBundle(bundle);
            if (this.loadedAssetBundle.Contains(bundle))
            {
                this.loadedAssetBundle.Remove(bundle);
            }
        }

        public void Unload()
        {
            // Releases each recorded bundle with unloadAllLoadedObjects false, so assets already
            // handed out stay alive; the list is then emptied.
            foreach (var bundle in this.loadedAssetBundle)
            {
                AssetBundleManager.UnloadAssetBundle(bundle);
            }
            this.loadedAssetBundle.Clear();
        }
    }

    /// <summary>
    /// These empty subclasses exist for their type names, which the base constructor turns into the
    /// default bundle names bgm, se and voice.
    /// </summary>
    public class BGMAssetLoader : AssetLoader
    {
        public BGMAssetLoader() : base()
        {
        }
    }

    public class SEAssetLoader : AssetLoader
    {
        public SEAssetLoader() : base()
        {
        }
    }

    public class VoiceAssetLoader : AssetLoader
    {
        public VoiceAssetLoader() : base()
        {
        }
    }
}
