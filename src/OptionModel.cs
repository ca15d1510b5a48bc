/*
 * Holds option-screen state: a flag for arrival from the home scene, and a cached copy of the
 * audio, text-speed and language settings.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;
using UnityEngine;

public class OptionModel : CalbeTia.ModelBase
{

    /// <summary>
    /// HomeSceneから遷移してきたか否か
    /// </summary>
    public static bool fromHome = false;

    /// <summary>
    /// 設定保持用キャッシュ.
    /// </summary>
    public static KeepData keep;
    public struct KeepData
    {
        public float bgmVolume { get; set; }
        public float seVolume { get; set; }
        public float textSpeed { get; set; }
        public SystemLanguage mainLang { get; set; }
        public SystemLanguage subLang { get; set; }
    }




    /// <summary>
    /// Copies all five values of data into the global user data; it does not save them.
    /// </summary>
    public void setInitData(KeepData data){
        UserData.global.bgmVolume = data.bgmVolume;
        UserData.global.seVolume = data.seVolume;
        UserData.global.textSpeed = data.textSpeed;
        UserData.global.mainLanguage = data.mainLang;
        UserData.global.subLanguage = data.subLang;
    }

    public OptionModel(){

    }
}
