/*
 * Keeps a local folder of asset bundles in step with a server in one coroutine run on the
 * singleton. It fetches the JSON asset list and compares each entry's hash with the copy of the
 * list saved after the last successful run. It downloads changed, new or locally missing files one
 * at a time and reports progress after each file. Only after every file is written does it
 * overwrite the saved list, so an interrupted run is retried on the next call. A network or HTTP
 * failure calls onError and ends the run without calling onComplete.
 */
using CalbeTia.Object;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace CalbeTia.Net
{
    /// <summary>
    /// ダウンロード進捗の通知 (0.0 ～ 1.0)
    /// </summary>
    /// <param name="progress">進捗</param>
    public delegate void DownloadProgressHandler(float progress);

    /// <summary>
    /// <para>アセットバンドルのダウンロード</para>
    /// <para>asset_list.json と前回保存したリストを比べ、新しいか変わったファイルだけを取得する</para>
    /// </summary>
    public class AssetDownloadManager : SingletonMonoBehaviour<AssetDownloadManager>
    {
        /// <summary>
        /// 保存先に置くリストのファイル名
        /// </summary>
        const string LIST_FILE = "asset_list.json";

        /// <summary>
        /// asset_list.json の中身
        /// </summary>
        [Serializable]
        public class AssetList
        {
            public AssetInfo[] assets;
        }

        /// <summary>
        /// asset_list.json の1ファイル分
        /// </summary>
        [Serializable]
        public class AssetInfo
        {
            /// <summary>アセットバンドル名 (例: ui/common)</summary>
            public string name;
            /// <summary>ファイルのハッシュ (変わったかどうかの判定用)</summary>
            public string hash;
            /// <summary>ファイルサイズ</summary>
            public int size;
        }

        /// <summary>
        /// ダウンロードを開始する
        /// </summary>
        /// <param name="listUrl">asset_list.json のURL</param>
        /// <param name="baseUrl">アセットバンドルのURL (名前の前に付く)</param>
        /// <param name="savePath">保存先</param>
        /// <param name="onComplete">完了時</param>
        /// <param name="onProgress">1ファイル取得するごと</param>
        /// <param name="onError">通信失敗時 (そこで中断)</param>
        /// <param name="isOverride">true の場合は変わっていないファイルも取得する</param>
        public static void StartDownload(string listUrl, string baseUrl, string savePath, EventHandler onComplete, DownloadProgressHandler onProgress, EventHandler onError, bool isOverride)
        {
            // Returns at once and reports results only through the callbacks; onComplete,
            // onProgress and onError are invoked without null checks, so all three must be
            // supplied.
            I.StartCoroutine(I.Download(listUrl, baseUrl, savePath, onComplete, onProgress, onError, isOverride));
        }

        IEnumerator Download(string listUrl, string baseUrl, string savePath, EventHandler onComplete, DownloadProgressHandler onProgress, EventHandler onError, bool isOverride)
        {
            // リストの取得
            byte[] listData;
            using (var request = UnityWebRequest.Get(listUrl))
            {
                yield return request.SendWebRequest();
                // On this failure nothing on disk has been touched, and the saved list stays as it
                // was.
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogError("AssetDownloadManager : " + listUrl + " : " + request.error);
                    onError(this, EventArgs.Empty);
                    yield break;
                }
                listData = request.downloadHandler.data;
            }
            // The raw bytes are kept in listData so that the exact list received from the server
            // can be saved at the end.
            var list = JsonUtility.FromJson<AssetList>(System.Text.Encoding.UTF8.GetString(listData));

            // 前回の完了時に保存したリスト
            var listFile = savePath + Path.AltDirectorySeparatorChar + LIST_FILE;
            var savedHash = new Dictionary<string, string>();
            if (File.Exists(listFile))
            {
                // If a name appears twice in the saved list, its last hash is the one kept.
                foreach (var info in JsonUtility.FromJson<AssetList>(File.ReadAllText(listFile)).assets)
                {
                    savedHash[info.name] = info.hash;
                }
            }

            // 新しいか変わったか、手元にないファイルだけを取得する
            var targets = new List<AssetInfo>();
            foreach (var info in list.assets)
            {
                var file = savePath + Path.AltDirectorySeparatorChar + info.name;
                // A file is fetched when override is set, its name is new, its hash has changed,
                // or the file was deleted locally; for example, saved hash "a1" against listed
                // hash "b2" triggers a download.
                if (isOverride || !savedHash.ContainsKey(info.name) || savedHash[info.name] != info.hash || !File.Exists(file))
                {
                    targets.Add(info);
                }
            }

            for (int i = 0; i < targets.Count; i++)
            {
                // baseUrl is prepended as it stands, so it needs its own trailing slash: a base
                // ending in "/ab/" plus "ui/common" gives ".../ab/ui/common".
                var url = baseUrl + targets[i].name;
                using (var request = UnityWebRequest.Get(url))
                {
                    yield return request.SendWebRequest();
                    if (request.isNetworkError || request.isHttpError)
                    {
                        Debug.LogError("AssetDownloadManager : " + url + " : " + request.error);
                        onError(this, EventArgs.Empty);
                        yield break;
                    }

                    var file = savePath + Path.AltDirectorySeparatorChar + targets[i].name;
                    // Names can contain folders, as in ui/common, so the subfolder is created
                    // before the file is written.
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, request.downloadHandler.data);
                }
                // Progress counts files, not bytes: finishing the second of four files reports
                // 0.5, whatever the file sizes.
                onProgress((float)(i + 1) / targets.Count);
                Debug.Log("AssetDownloadManager : " + targets[i].name + " (" + (i + 1) + "/" + targets.Count + ")");
            }
            // When there is nothing to fetch the loop never runs, so 1.0 is sent here so that
            // callers still see progress reach completion.
            if (targets.Count == 0)
            {
                onProgress(1.0f);
            }

            // 全て揃ったのでリストを保存
            Directory.CreateDirectory(savePath);
            // Writing the list last is what marks these hashes as present locally; a run that
            // stops before this point leaves the old list, so changed files are fetched again next
            // time.
            File.WriteAllBytes(listFile, listData);

            onComplete(this, EventArgs.Empty);
        }
    }
}
