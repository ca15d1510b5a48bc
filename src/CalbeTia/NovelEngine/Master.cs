using System.Linq;
using UnityEngine;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// マスターデータ（ストーリー・ギャラリー）の読み込み
    /// </summary>
    public static class Master
    {
        /// <summary>
        /// Story master rows of one story, one row a scenario: [0] scenario id, [1] next rule,
        /// [2] goods ids split by '|' or "none", [3..5] header and [6..8] title in jpn, eng, spa.
        /// </summary>
        public static string[][] LoadStory(int charId, int storyId)
        {
            var asset = MasterEx.Story.I.Load<TextAsset>(new string[] { charId.ToString(), storyId.ToString() });
            return CalbeTia.Text.Loader.SplitRows(asset.text).ToArray();
        }

        /// <summary>
        /// Gallery master items of one character, "{charId:D3}_{set}_{picture}" (e.g. "002_1_01"),
        /// in the order of the table.
        /// </summary>
        public static string[] LoadGallery(int charId)
        {
            var prefix = string.Format("{0:D3}_", charId);
            var rows = CalbeTia.Text.Loader.IndexedTab("data", "gallery", 0);
            return rows.Keys.Where(key => key.StartsWith(prefix)).ToArray();
        }
    }
}
