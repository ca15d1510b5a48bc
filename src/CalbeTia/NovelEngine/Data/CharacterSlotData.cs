/*
 * Holds one character's progress inside a save slot: its stories keyed by story id, and the
 * current story, scenario and line numbers. JsonUtility cannot serialize dictionaries, so the
 * story dictionary is copied to storyValues before serialization. It is rebuilt from that list
 * afterwards, keyed by each StoryData's own story id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class CharacterSlotData : IScenarioProgress, ISerializationCallbackReceiver, ISerializableScenarioData<int>
    {
        public int charId;
        public Dictionary<int, StoryData> story;
        public int storyId;
        public int scenarioId;
        public int line;

        // シリアライズ用
        [SerializeField] List<StoryData> storyValues;

        public CharacterSlotData(int charId)
        {
            this.charId = charId;
            story = new Dictionary<int, StoryData>();
        }

        /// <summary>
        /// Creates and stores an empty StoryData on first access, so this never returns null and
        /// even a read adds the story.
        /// </summary>
        public StoryData Story(int storyId)
        {
            if (!story.ContainsKey(storyId))
            {
                story.Add(storyId, new StoryData(charId, storyId));
            }

            return story[storyId];
        }

        public int GetPrimaryKey()
        {
            return charId;
        }
        
        /// <summary>
        /// Combines the statuses of all stories; a character with no stories counts as CLOSE.
        /// </summary>
        public ScenarioProgress GetProgressStatus()
        {
            return UserScenarioDataUtil.GetProgressStatus(story);
        }

        public void OnBeforeSerialize()
        {
            storyValues = SerializableScenarioData.ToSerializable(story);
        }

        public void OnAfterDeserialize()
        {
            story = SerializableScenarioData.FromDeserializable<int, StoryData>(storyValues);
        }
    }
}
