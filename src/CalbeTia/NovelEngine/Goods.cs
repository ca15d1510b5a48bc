using System.Linq;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// グッズ（商品）マスター: data/goods の行は id, flag, 名前（jpn, eng, spa）
    /// </summary>
    public static class Goods
    {
        /// <summary>
        /// 購入アイテムのフラグ
        /// </summary>
        public const int FLAG_PURCHASE = 1;

        /// <summary>
        /// Every goods id of the master.
        /// </summary>
        public static string[] GetIds()
        {
            return CalbeTia.Text.Loader.IndexedTab("data", "goods", 0).Keys.ToArray();
        }

        /// <summary>
        /// The flag of a goods id (FLAG_PURCHASE for a purchase item).
        /// </summary>
        public static int GetFlag(string id)
        {
            return int.Parse(CalbeTia.Text.Loader.IndexedTab("data", "goods", 0)[id][1]);
        }
    }
}
