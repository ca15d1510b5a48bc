/*
 * Holds one story of a character: its scenarios keyed by scenario id and its branch choices keyed
 * by branch id. Scenarios are created on first access, and branch results can be set, disabled and
 * read, with a disabled or unknown branch reading as 0. GetFriendly totals branch points through
 * Branch.GetTotalPoint, and GetProgressStatus combines the scenario statuses. Both dictionaries
 * are copied into lists before serialization and rebuilt afterwards with each entry's own id as
 * key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class StoryData : IScenarioProgress, ISerializationCallbackReceiver, ISerializableScenarioData<int>
    {
        public int charId;
        public int storyId;
        public Dictionary<int, ScenarioData> scenario;
        public Dictionary<string, BranchData> branch;

        // シリアライズ用
        [SerializeField] List<ScenarioData> scenarioValues;
        [SerializeField] List<BranchData> branchValues;

        public StoryData(int charId, int storyId)
        {
            this.charId = charId;
            this.storyId = storyId;
            scenario = new Dictionary<int, ScenarioData>();
            branch = new Dictionary<string, BranchData>();
        }

        /// <summary>
        /// A new scenario takes this story's charId and storyId and starts as CLOSE.
        /// </summary>
        public ScenarioData Scenario(int scenarioId)
        {
            if (!scenario.ContainsKey(scenarioId))
            {
                scenario.Add(scenarioId, new ScenarioData(charId, storyId, scenarioId));
            }

            return scenario[scenarioId];
        }

        /// <summary>
        /// Always stores a new BranchData, so setting a result replaces both the result and the
        /// enabled flag; the flag defaults to true.
        /// </summary>
        public void SetBranchResult(string branchId, int result, bool status = true)
        {
            if (branch.ContainsKey(branchId))
            {
                branch[branchId] = new BranchData(branchId, result, status);
            }
            else
            {
                branch.Add(branchId, new BranchData(branchId, result, status));
            }
        }

        /// <summary>
        /// Does nothing for an unknown branch id, so this never creates a branch.
        /// </summary>
        public void SetBranchStatus(string branchId, bool status)
        {
            if (branch.ContainsKey(branchId))
            {
                branch[branchId].enabled = status;
            }
        }

        /// <summary>
        /// Returns 0 for an unknown or disabled branch. For example, a branch set with result 3 and
        /// then disabled reads 0, and it reads 3 again once re-enabled.
        /// </summary>
        public int GetBranchResult(string branchId)
        {
            if (!branch.ContainsKey(branchId))
            {
                return 0;
            }

            return branch[branchId].enabled ? branch[branchId].result : 0;
        }
        
        public int GetPrimaryKey()
        {
            return storyId;
        }

        public ScenarioProgress GetProgressStatus()
        {
            return UserScenarioDataUtil.GetProgressStatus(scenario);
        }

        public int GetFriendly()
        {
            return Branch.GetTotalPoint(branch);
        }


        public void OnBeforeSerialize()
        {
            branchValues = SerializableScenarioData.ToSerializable(branch);
            scenarioValues = SerializableScenarioData.ToSerializable(scenario);
        }

        /// <summary>
        /// Duplicate branch ids or scenario ids in the lists make the rebuild throw.
        /// </summary>
        public void OnAfterDeserialize()
        {
            branch = SerializableScenarioData.FromDeserializable<string, BranchData>(branchValues);
            scenario = SerializableScenarioData.FromDeserializable<int, ScenarioData>(scenarioValues);
        }
    }
}
