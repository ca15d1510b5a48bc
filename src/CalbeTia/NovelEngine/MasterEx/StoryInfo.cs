using System.Linq;
using UnityEngine;

namespace CalbeTia.NovelEngine.MasterEx
{
    /// <summary>
    /// One row of a story master: the scenario's next rule, the goods that open it, its header and
    /// title.
    /// </summary>
    public class StoryInfo
    {
        /// <summary>
        /// 開放に必要なグッズ（なければ空）
        /// </summary>
        public string[] openItems;

        /// <summary>
        /// "0" (none), a scenario id, or "best:normal@point": best when the friendliness reaches
        /// point, normal otherwise (e.g. "3:4@10").
        /// </summary>
        private string next;
        private string[] header;
        private string[] title;

        public StoryInfo(string[] row)
        {
            next = row[1];
            openItems = row[2] == "none" ? new string[0] : row[2].Split('|');
            header = new string[] { row[3], row[4], row[5] };
            title = new string[] { row[6], row[7], row[8] };
        }

        /// <summary>
        /// Next scenario id for the friendliness, or 0 when there is none.
        /// </summary>
        public int Next(int friendly)
        {
            var rule = next.Split('@');
            var ids = rule[0].Split(':');
            if (rule.Length == 1)
            {
                return int.Parse(ids[0]);
            }
            return friendly >= int.Parse(rule[1]) ? int.Parse(ids[0]) : int.Parse(ids[1]);
        }

        public string Header(SystemLanguage lang)
        {
            return header[Localization.LangToIndex(lang) - 1];
        }

        public string Title(SystemLanguage lang)
        {
            return title[Localization.LangToIndex(lang) - 1];
        }

        /// <summary>
        /// True when nothing is needed, or when one of the owned goods is among openItems.
        /// </summary>
        public bool IsOpen(string[] ownedGoods)
        {
            return openItems.Length == 0 || openItems.Any(item => ownedGoods.Contains(item));
        }
    }
}
