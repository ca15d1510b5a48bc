/*
 * Holds per-character data shared by all save slots: the character id, used as the primary key,
 * and a list of steel ids with no duplicates.
 */
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class CharacterGlobalData : ISerializableScenarioData<int>
    {
        public int charId;
        public List<string> steelId;

        public CharacterGlobalData(int charId)
        {
            this.charId = charId;
            steelId = new List<string>();
        }

        /// <summary>
        /// Adds the id only when it is not already present, so repeated calls leave one entry.
        /// </summary>
        public void AddSteel(string id)
        {
            if (steelId.Contains(id))
            {
                return;
            }
            steelId.Add(id);
        }

        public int GetPrimaryKey()
        {
            return charId;
        }
    }
}
