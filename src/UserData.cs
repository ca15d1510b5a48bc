/*
 * Holds the global data and the per-slot game data in static fields and sets up their defaults.
 * Initialize points UserDataManager at the data path, registers InitializeGlobal and
 * InitializeGame as the default-filling callbacks, and creates both objects for slot 0. Load and
 * the save methods then move the two objects to and from storage separately.
 */
using CalbeTia.NovelEngine.Data;
using CalbeTia.NovelEngine;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

/// <summary>
/// ユーザーデータ（グローバル & ゲーム固有）.
/// </summary>
public class UserData
{
    public static float BGM_VOLUME = 0.5f;
    public static float EFFECT_VOLUME = 0.5f;
    public static float VOICE_VOLUME = 0.0f;
    public static float TEXT_SPEED = 82f;
    public static string DEFAULT_NAME = "千代";
    public static SystemLanguage MAIN_LANGUAGE = Application.systemLanguage;
    /// <summary>
    /// Japanese is the second language unless it is already the first; in that case English is
    /// used.
    /// </summary>
    public static SystemLanguage SUB_LANGUAGE = (MAIN_LANGUAGE != SystemLanguage.Japanese)
                                                ? SystemLanguage.Japanese : SystemLanguage.English;

    /// <summary>
    /// キャラクター最大数
    /// </summary>
    private const int MAX_CHARACTER = 5;

    /// <summary>
    /// グローバルデータ
    /// </summary>
    public static GlobalData global;

    /// <summary>
    /// ゲーム固有データ
    /// </summary>
    public static GameData game;

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Initialize()
    {
        UserDataManager.dataPath = AppConfig.dataPath;
        UserDataManager.encryptPassword = "YOUR_ENCRYPT_PASSWORD";

        GlobalData.Initializer = InitializeGlobal;
        GameData.Initializer = InitializeGame;

        global = new GlobalData();
        global.Initialize();

        game = new GameData(0);
        game.Initialize();
    }

    public static void InitializeGlobal(GlobalData data)
    {
        data.userName       = string.Empty;
        data.bgmVolume      = UserData.BGM_VOLUME;
        data.seVolume       = UserData.EFFECT_VOLUME;
        data.voiceVolume    = UserData.VOICE_VOLUME;
        data.textSpeed      = UserData.TEXT_SPEED;
        data.mainLanguage   = Application.systemLanguage;
        data.subLanguage    = (data.mainLanguage != SystemLanguage.Japanese) ? SystemLanguage.Japanese : SystemLanguage.English;
        data.currentLanguage = data.mainLanguage;
        data.goods          = new Dictionary<string, GoodsData>();
        data.character      = new Dictionary<int, CharacterGlobalData>();
        // The bound is inclusive, so six entries are created, with IDs 0 through 5.
        for (int index = 0; index <= MAX_CHARACTER; ++index)
        {
            data.character.Add(index, new CharacterGlobalData(index));
        }
        // A fresh profile starts with no linked account, which AccountConnectView shows with the
        // disconnect button locked.
        data.identityProvider = IdentityProviders.None;
    }

    public static void InitializeGame(GameData data)
    {
        // Uses the same inclusive range as the global data, so each character ID also gets a slot
        // entry.
        for (int index = 0; index <= MAX_CHARACTER; ++index)
        {
            data.character.Add(index, new CharacterSlotData(index));
        }
    }

    /// <summary>
    /// ロード
    /// </summary>
    /// <param name="slot">Slot.</param>
    public static void Load(int slot)
    {
        UserData.global = UserDataManager.LoadGlobal();
        // Both fields are replaced; only the game data depends on slot.
        UserData.game   = UserDataManager.LoadGame(slot);
    }

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="slot">Slot.</param>
    public static void Save(int slot=0)
    {
        // Writes only the game data; global settings need SaveGlobal.
        UserDataManager.SaveGame(slot, UserData.game);
    }

    public static void SaveGlobal()
    {
        UserDataManager.SaveGlobal(UserData.global);
    }
}
