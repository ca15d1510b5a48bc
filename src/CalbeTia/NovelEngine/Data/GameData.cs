/*
 * Holds one save slot: the slot number, latest character id, a friendly value, last saved time,
 * and character progress keyed by character id. The character dictionary is copied into dataValues
 * before serialization and rebuilt afterwards, keyed by each entry's charId. Initialize runs a
 * static hook so new data can be filled in from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class GameData : ISerializationCallbackReceiver
    {
        public int slot;
        public int latestCharId;
        public int friendly;
        public long lastSavedTime;
        
        public Dictionary<int, CharacterSlotData> character;

        // シリアライズ用
        [SerializeField] List<CharacterSlotData> dataValues;
        
        // 初期化用のコールバック系コード。
        public static Action<GameData> Initializer = null;
        
        public GameData(int slot)
        {
            this.slot = slot;
            this.latestCharId = 0;
            character = new Dictionary<int, CharacterSlotData>();
        }
        
        // 初期化処理
        public void Initialize()
        {
            // Does nothing when no Initializer has been assigned.
            Initializer?.Invoke(this);
        }

        /// <summary>
        /// Unlike CharacterSlotData.Story, this never creates a missing entry; an unknown id
        /// throws.
        /// </summary>
        public CharacterSlotData Character(int charId)
        {
            if (!this.character.ContainsKey(charId))
            {
                throw new Exception($"not found character data. charId={charId}");
            }

            return this.character[charId];
        }

        public void OnBeforeSerialize()
        {
            dataValues = SerializableScenarioData.ToSerializable(character);
        }

        /// <summary>
        /// Two entries with the same charId in dataValues make the dictionary Add throw.
        /// </summary>
        public void OnAfterDeserialize()
        {
            character = SerializableScenarioData.FromDeserializable<int, CharacterSlotData>(dataValues);
        }
    }
}
