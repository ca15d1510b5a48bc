/*
 * Combines the statuses of child entries into one progress status for their parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.NovelEngine.Data
{
    public class UserScenarioDataUtil
    {
        // すべてのシナリオが、未開放はCLOSE　（1つでも進行中はOPEN）　（すべて完了はCOMPLETE)
        public static ScenarioProgress GetProgressStatus<T>(Dictionary<int, T> dataList) where T : IScenarioProgress
        {
           
            // An empty dictionary counts as CLOSE, not COMPLETE.
            if (dataList.Count == 0)
            {
                return ScenarioProgress.CLOSE;
            }
            
            
            var isAllComplete = true;
            foreach (var d in dataList)
            {
                var status = d.Value.GetProgressStatus();
                // The first OPEN child returns OPEN at once. Otherwise the result is COMPLETE only
                // if every child is COMPLETE; for example, one CLOSE child and one COMPLETE child
                // give CLOSE.
                if (status == ScenarioProgress.OPEN)
                {
                    return ScenarioProgress.OPEN;
                }
                if (status != ScenarioProgress.COMPLETE)
                {
                    isAllComplete = false;
                }
            }

            return isAllComplete ? ScenarioProgress.COMPLETE : ScenarioProgress.CLOSE;
        }
    }
}
