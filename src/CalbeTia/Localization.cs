using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia
{
    /// <summary>
    /// 言語とテキストの管理
    /// テキストは data バンドルの text（id, 言語1, 言語2, ...）から取得する
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// 登録された言語の番号
        /// </summary>
        static Dictionary<SystemLanguage, int> indexes = new Dictionary<SystemLanguage, int>();

        /// <summary>
        /// 登録された言語の略称
        /// </summary>
        static Dictionary<SystemLanguage, string> shortNames = new Dictionary<SystemLanguage, string>();

        /// <summary>
        /// 言語の登録
        /// </summary>
        /// <param name="index">言語番号（1から）</param>
        /// <param name="language">言語</param>
        /// <param name="shortName">略称（jpn など）</param>
        /// <param name="displayName">表示名</param>
        public static void AddLanguage(int index, SystemLanguage language, string shortName, string displayName)
        {
            indexes[language] = index;
            shortNames[language] = shortName;
        }

        /// <summary>
        /// 言語番号（未登録の言語は 0）
        /// </summary>
        public static int LangToIndex(SystemLanguage lang)
        {
            int index;
            return indexes.TryGetValue(lang, out index) ? index : 0;
        }

        /// <summary>
        /// 言語の略称（未登録の言語は null）
        /// </summary>
        public static string LangToShort(SystemLanguage lang)
        {
            string shortName;
            return shortNames.TryGetValue(lang, out shortName) ? shortName : null;
        }

        /// <summary>
        /// テキストの取得
        /// 未登録の言語は英語、未定義のIDはIDそのものを返す
        /// </summary>
        /// <param name="textId">テキストID</param>
        /// <param name="lang">言語</param>
        public static string GetText(string textId, SystemLanguage lang)
        {
            var index = LangToIndex(lang);
            if (index == 0)
            {
                index = LangToIndex(SystemLanguage.English);
            }
            string[] row;
            if (!Text.Loader.IndexedTab("data", "text", 0).TryGetValue(textId, out row) || row.Length <= index)
            {
                return textId;
            }
            return row[index];
        }
    }
}
