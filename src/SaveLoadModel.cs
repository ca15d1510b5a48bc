/*
 * Holds save/load screen state in statics: where the screen was opened from, whether it saves or
 * loads, and the scenario context. It also keeps the last saved character ID in PlayerPrefs.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using UnityEngine;

public class SaveLoadModel : CalbeTia.ModelBase
{
    /// <summary>
    /// ホームシーンから来たか否か
    /// </summary>
    public static bool fromHome { get; set; }

    /// <summary>
    /// 保存読み込みモード.
    /// </summary>
    public readonly static int modeSave = 1;
    public readonly static int modeLoad = 2;
    public static int mode = SaveLoadModel.modeLoad;

    /// <summary>
    /// シナリオ再生
    /// </summary>
    public static Context context { get; set; }

    public const int MAX_POINT = 12;
    

    public SaveLoadModel()
    {

    }

    public static void setLastSavedCharId(int charId){
        PlayerPrefs.SetInt("lastSavedCharId", charId);
    }

    public static int getLastSavedCharId(){
        // Returns 0 when nothing has been stored under the key.
        return PlayerPrefs.GetInt("lastSavedCharId");
    }

}
