/*
 * Holds one branch choice: its id, the chosen result and an enabled flag; the id is the key used
 * when branches are stored in a dictionary and rebuilt from a list.
 */
namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class BranchData : ISerializableScenarioData<string>
    {
        public string branchId;
        public int result;
        public bool enabled;

        public BranchData(string branchId, int result, bool enabled)
        {
            this.branchId = branchId;
            this.result = result;
            this.enabled = enabled;
        }

        public string GetPrimaryKey()
        {
            return branchId;
        }
    }
}
