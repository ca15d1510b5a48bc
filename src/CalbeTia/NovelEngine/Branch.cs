/*
 * Scores branch choices against the branch table, which is loaded from the data bundle on first
 * use and cached in a static field for all later calls.
 */
using System.Collections.Generic;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Text;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// 分岐マスター（data/branch: 分岐ID \t 選択肢1のポイント \t 選択肢2のポイント ...）
    /// </summary>
    public class Branch
    {
        private static Dictionary<string, string[]> branchData;

        /// <summary>
        /// 選択肢の親密度ポイントを取得する。選択肢は1から。
        /// </summary>
        public static int GetPoint(string branchId, int selectId)
        {
            if (branchData == null)
            {
                branchData = Loader.IndexedTab("data", "branch", 0);
            }
            if (!branchData.ContainsKey(branchId))
            {
                return 0;
            }
            // Column 0 holds the ID, so selectId indexes the points columns directly and choice 2
            // reads the second points column; an index past the end of the row, or a non-numeric
            // cell, throws.
            return int.Parse(branchData[branchId][selectId]);
        }

        /// <summary>
        /// 選んだ選択肢のポイントの合計（親密度）を取得する。無効な分岐と未選択は数えない。
        /// </summary>
        public static int GetTotalPoint(Dictionary<string, BranchData> branch)
        {
            var total = 0;
            foreach (var pair in branch)
            {
                // Only enabled branches with a result above 0 add points: if choice 1 of one
                // branch is worth 3 and choice 2 of another is worth -1, the total is 2.
                if (pair.Value.enabled && pair.Value.result > 0)
                {
                    total += GetPoint(pair.Key, pair.Value.result);
                }
            }
            return total;
        }
    }
}
