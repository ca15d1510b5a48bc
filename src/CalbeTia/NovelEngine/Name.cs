/*
 * Maps speaker ids from scenario scripts to display names, and tells whether an id is the one that
 * stands for the player. The name table is read through Loader.IndexedTab, keyed on column 0, on
 * the first lookup and is then kept in a static field.
 */
using System.Collections.Generic;
using CalbeTia.Text;
using UnityEngine;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// 名前マスター
    /// </summary>
    public class Name
    {
        private static Dictionary<string, string[]> nameData;

        /// <summary>
        /// 話者IDの表示名を取得する。名前マスターに無いIDはそのまま返す。
        /// </summary>
        public static string GetText(string nameId, SystemLanguage lang)
        {
            if (nameData == null)
            {
                nameData = Loader.IndexedTab("data", "name", 0);
            }
            // An id with no row is shown as written instead of raising KeyNotFoundException.
            if (!nameData.ContainsKey(nameId))
            {
                return nameId;
            }
            return nameData[nameId][Localization.LangToIndex(lang) - 1];
        }
    }

    /// <summary>
    /// ネームプレート
    /// </summary>
    public class NamePlate
    {
        /// <summary>
        /// ユーザー（主人公）の話者ID
        /// </summary>
        public const string USER_NAME = "主人公";

        /// <summary>
        /// ユーザーの名前を表示する話者IDか
        /// </summary>
        public static bool IsUserName(string nameId)
        {
            return nameId == USER_NAME;
        }
    }
}
