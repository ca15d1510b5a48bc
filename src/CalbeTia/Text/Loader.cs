/*
 * Splits tab-separated text assets into rows of columns, and caches keyed tables in a static
 * dictionary for the life of the process. IndexedTab reads through SplitRows, so both skip blank
 * and comment lines in the same way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.Text
{
    /// <summary>
    /// テキストデータの読込
    /// </summary>
    public static class Loader
    {
        /// <summary>
        /// 読込済みのデータ（アセットバンドル名/アセット名/キー列）
        /// </summary>
        static Dictionary<string, Dictionary<string, string[]>> loaded = new Dictionary<string, Dictionary<string, string[]>>();

        /// <summary>
        /// タブ区切りのテキストを指定列をキーにして読み込む
        /// 空行と # で始まる行は読み飛ばす。各行はキー列を含む全列を持つ
        /// </summary>
        /// <param name="assetBundle">アセットバンドル名</param>
        /// <param name="assetName">アセット名</param>
        /// <param name="keyColumn">キーの列</param>
        public static Dictionary<string, string[]> IndexedTab(string assetBundle, string assetName, int keyColumn)
        {
            // The key column is part of the cache key, so the same asset indexed on another column
            // is loaded and stored separately.
            var key = assetBundle + "/" + assetName + "/" + keyColumn;
            Dictionary<string, string[]> data;
            if (loaded.TryGetValue(key, out data))
            {
                return data;
            }

            data = new Dictionary<string, string[]>();
            foreach (var columns in SplitRows(AssetBundleManager.LoadAsset<TextAsset>(assetBundle, assetName).text))
            {
                // A duplicate key overwrites the earlier row, so the last row wins. A row with too
                // few columns for keyColumn throws IndexOutOfRangeException.
                data[columns[keyColumn]] = columns;
            }
            loaded[key] = data;
            return data;
        }

        /// <summary>
        /// タブ区切りのテキストを行ごとの列に分ける
        /// 空行と # で始まる行は読み飛ばす
        /// </summary>
        /// <param name="text">テキスト</param>
        public static List<string[]> SplitRows(string text)
        {
            var rows = new List<string[]>();
            foreach (var line in text.Split('\n'))
            {
                // Splitting on '\n' leaves the '\r' of CRLF text, and trimming it keeps it out of
                // the last column.
                var row = line.TrimEnd('\r');
                // Lines holding only whitespace count as blank, and '#' marks a comment only as
                // the very first character.
                if (row.Trim() == string.Empty || row.StartsWith("#"))
                {
                    continue;
                }
                rows.Add(row.Split('\t'));
            }
            return rows;
        }
    }
}
