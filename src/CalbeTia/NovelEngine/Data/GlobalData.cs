/*
 * Holds the settings and data shared by all save slots: user names, volume and text-speed values,
 * language choices, owned goods, per-character data and the identity provider. The constructor
 * sets every field to an empty or default value, such as English, zero volumes and
 * IdentityProviders.None. Initialize then runs a static hook that can replace these defaults. The
 * goods and character dictionaries are copied into lists before serialization and rebuilt from
 * them afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class GlobalData : ISerializationCallbackReceiver
    {
        public string userName;
        public string surName;
        public string nickName;
        public float bgmVolume;
        public float seVolume;
        public float voiceVolume;
        public float textSpeed;
        public SystemLanguage mainLanguage;
        public SystemLanguage subLanguage;
        public SystemLanguage currentLanguage;
        public Dictionary<string, GoodsData> goods;
        public Dictionary<int, CharacterGlobalData> character;
        public IdentityProviders identityProvider;

        // シリアライズ用
        [SerializeField] List<CharacterGlobalData> characterValues;
        [SerializeField] List<GoodsData> goodsValues;
        
        // 初期化用のコールバック系コード。
        public static Action<GlobalData> Initializer = null;
        
        /// <summary>
        /// These zero and English values are only starting points; new data loaded through
        /// UserDataManager.LoadGlobal has Initialize applied right after construction.
        /// </summary>
        public GlobalData()
        {
            userName = string.Empty;
            surName = string.Empty;
            nickName = string.Empty;
            bgmVolume = 0;
            seVolume = 0;
            voiceVolume = 0;
            textSpeed = 0;
            mainLanguage = SystemLanguage.English;
            subLanguage = SystemLanguage.English;
            currentLanguage = SystemLanguage.English;
            goods = new Dictionary<string, GoodsData>();
            character = new Dictionary<int, CharacterGlobalData>();
            identityProvider = IdentityProviders.None;
        }
        
        // 初期化処理
        public void Initialize()
        {
            Initializer?.Invoke(this);
        }

        /// <summary>
        /// Ignores an id that is already owned, so the first GoodsData and its timestamp are kept.
        /// </summary>
        public void AddGoods(string id)
        {
            if (goods.ContainsKey(id))
            {
                return;
            }

            var newData = new GoodsData(id);
            goods.Add(id, newData);
        }

        public void OnBeforeSerialize()
        {
            characterValues = SerializableScenarioData.ToSerializable(character);
            goodsValues = SerializableScenarioData.ToSerializable(goods);
        }

        /// <summary>
        /// Keys come from each entry's GetPrimaryKey: charId for characters and the goods id for
        /// goods.
        /// </summary>
        public void OnAfterDeserialize()
        {
            character = SerializableScenarioData.FromDeserializable<int, CharacterGlobalData>(characterValues);
            goods = SerializableScenarioData.FromDeserializable<string, GoodsData>(goodsValues);
        }
    }
}
