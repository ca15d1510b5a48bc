/*
 * Runs the game's one-time, process-wide startup. It registers three languages, sends Unity log
 * messages to DebugUtil, points AssetBundleManager at the bundle folder and its decryption inputs,
 * and starts audio and input. It also creates EventSystem and TwitterInit objects that survive
 * scene loads and installs the delegates that turn ids into bundle and asset names. It then loads
 * user data and applies the saved volumes. Initialize can be called from any scene's Awake,
 * because a static flag set at the end turns later calls into no-ops. Each step's duration is
 * logged in milliseconds.
 */
using CalbeTia;
using CalbeTia.NovelEngine;
using MasterEx = CalbeTia.NovelEngine.MasterEx;
using System;
using UnityEngine;
using TwitterKit.Unity;
using TwitterKit.Internal;

public class Bootstrap
{
    /// <summary>
    /// Set to true only after every step below has finished; if a step throws, it stays false and
    /// the next call starts again from the top.
    /// </summary>
    protected static bool Initialized = false;
    protected static GameObject eventSystem;
    protected static TwitterInit twitterInit;
    public static void Initialize()
    {
        if (Bootstrap.Initialized)
        {
            // don't duplicate singletons, etc.
            return;
        }

        var startTime = System.DateTime.Now;

        DebugUtil.DumpSupportedTexture();

        Screen.fullScreen = true;

        {
            // 言語登録
            Localization.AddLanguage((int)LanguageDefines.Language.Japanese, SystemLanguage.Japanese, "jpn", "日本語");
            Localization.AddLanguage((int)LanguageDefines.Language.English, SystemLanguage.English, "eng", "english");
            Localization.AddLanguage((int)LanguageDefines.Language.Spanish, SystemLanguage.Spanish, "spa", "español");
        }

        DebugUtil.DeleteLogFile();
        // The old log is deleted before the handler is subscribed, so every message logged after
        // this line reaches DebugUtil.HandleLog.
        UnityEngine.Application.logMessageReceived += DebugUtil.HandleLog;

        // s is restarted before each step, so each log line reports only that step's milliseconds;
        // startTime stays fixed for the total logged at the end.
        var s = System.DateTime.Now;

        // These statics must be set before the first LoadAssetBundle call, which builds file paths
        // from assetBundlePath and decrypts with password and salt.
        AssetBundleManager.assetBundlePath = AppConfig.assetBundlePath;
        AssetBundleManager.password = AppConfig.assetBundlePassword;
        AssetBundleManager.salt = AppConfig.assetBundleSalt;

        DebugUtil.Log($"system path\n" +
            $"  dataPath = {UnityEngine.Application.dataPath}\n" +
            $"  persistentDataPath = {UnityEngine.Application.persistentDataPath}\n" +
            $"  streamingAssetsPath = {UnityEngine.Application.streamingAssetsPath}\n" +
            $"  AssetBundlePath = {AssetBundleManager.assetBundlePath}");

        // Measures only the time since s, which here covers the three assignments and the path log
        // above.
        Debug.unityLogger.Log($"Bootstrap.Initialize : AssetBundleManager.Initialize : elapsed time={(System.DateTime.Now - s).TotalMilliseconds}ms");

        s = System.DateTime.Now;

        // Nested initializers without new, such as voice = { channel = 0 }, set fields on the
        // items the AudioManagerSetting constructor already created. Every other field keeps its
        // constructor default, so bgm.channel stays 2 and voice.volume stays 0.1.
        var audioSetting = new AudioManagerSetting
        {
            voice =
            {
                channel = 0
            },
            bgm =
            {
                volume = 0.05f
            },
            se =
            {
                channel = 4,
                volume = 0.1f
            }
        };

        AudioManager.Initialize(audioSetting);

        Debug.unityLogger.Log($"Bootstrap.Initialize : AudioManager.Initialize : elapsed time={(System.DateTime.Now - s).TotalMilliseconds}ms");
        s = System.DateTime.Now;

        InputManager.Initialize();

        Debug.unityLogger.Log($"Bootstrap.Initialize : InputManager.Initialize : elapsed time={(System.DateTime.Now - s).TotalMilliseconds}ms");

        // Unity's overloaded == treats a destroyed object as null, so the EventSystem is rebuilt
        // if it was destroyed; otherwise the one kept by DontDestroyOnLoad is reused.
        if (Bootstrap.eventSystem == null)
        {
            // The new UI Canvas does not add an EventSystem automatically. Query Bootstrap.eventSystem whether new Canvases are created
            Bootstrap.eventSystem = new GameObject("EventSystem");
            Bootstrap.eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
            Bootstrap.eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            GameObject.DontDestroyOnLoad(Bootstrap.eventSystem);
        }

        s = System.DateTime.Now;

        InitializeAssetLoader();

        Debug.unityLogger.Log($"Bootstrap.Initialize : InitializeAssetLoader : elapsed time={(System.DateTime.Now - s).TotalMilliseconds}ms");
        s = System.DateTime.Now;

        //twitterInit
        if (Bootstrap.twitterInit == null)
        {
            // Created once and kept across scene loads, like the EventSystem.
            GameObject twitterInitObj = new GameObject("TwitterInit");
            twitterInit = twitterInitObj.AddComponent<TwitterInit>();
            GameObject.DontDestroyOnLoad(twitterInit);
        }

        Debug.unityLogger.Log($"Bootstrap.Initialize : twitterInit : elapsed time={(System.DateTime.Now - s).TotalMilliseconds}ms");
        s = System.DateTime.Now;

        // Runs last because it writes AudioManager.BGM and SE volumes, so the user's saved values
        // are applied after the startup settings above.
        InitializeUser();

        Debug.unityLogger.Log($"Bootstrap.Initialize : InitializeUser : elapsed time={(System.DateTime.Now - s).TotalMilliseconds}ms");

        Bootstrap.Initialized = true;

        Debug.unityLogger.Log($"Bootstrap.Initialize : elapsed time={(System.DateTime.Now - startTime).TotalMilliseconds}ms");
    }

    /// <summary>
    /// ユーザーデータの初期化
    /// </summary>
    static private void InitializeUser()
    {
        UserData.Initialize();
        // UserData.global is read right after this, so the volumes come from the data just loaded.
        UserData.Load(0);

        // 設定反映
        AudioManager.BGM.volume = UserData.global.bgmVolume;
        AudioManager.SE.volume = UserData.global.seVolume;
    }

    static private void InitializeAssetLoader()
    {
        // AssetLoader
        BackgroundImpl.I.AssetBundleNameDelegate = (ids) => {
            return string.Format("background/b{0:D2}", int.Parse(ids[0]));
        };
        BackgroundImpl.I.AssetNameDelegate = (ids) => {
            return string.Format("b{0:D2}", int.Parse(ids[0]));
        };

        // AssetLoader
        CharacterImpl.I.AssetBundleNameDelegate = (ids) => {
            // Only the bundle name is set here; ids ["abc"] give bundle character/abc.
            return "character/" + ids[0];
        };

        // AssetLoader
        CutinImpl.I.AssetBundleNameDelegate = (ids) => {
            // The id is not parsed, so any text works: ["x1"] gives bundle cutin/cutin_x1 and
            // asset cutin_x1.
            return string.Format("cutin/cutin_{0}", ids[0]);
        };
        CutinImpl.I.AssetNameDelegate = (ids) => {
            return "cutin_" + ids[0];
        };

        // AssetLoader
        SteelImpl.I.AssetBundleNameDelegate = (ids) => {
            // Needs two ids: the first is parsed and padded to three digits, and the second is
            // used as is. ["7","a"] gives bundle steel/st_007_a and asset st_007_a, while a
            // one-element array throws IndexOutOfRangeException.
            return string.Format("steel/st_{0:D3}_{1}", int.Parse(ids[0]), ids[1]);
        };
        SteelImpl.I.AssetNameDelegate = (ids) => {
            return string.Format("st_{0:D3}_{1}", int.Parse(ids[0]), ids[1]);
        };

        // BGMAssetLoader
        AudioManager.I.bgmAssetLoader.AssetBundleNameDelegate = (ids) => {
            // ["12"] gives bundle sound/bgm_012 and asset bgm_012, so each BGM track has its own
            // bundle.
            return "sound/" + string.Format("bgm_{0:D3}", int.Parse(ids[0]));
        };
        AudioManager.I.bgmAssetLoader.AssetNameDelegate = (ids) => {
            return string.Format("bgm_{0:D3}", int.Parse(ids[0]));
        };

        // SEAssetLoader
        AudioManager.I.seAssetLoader.AssetBundleNameDelegate = (ids) => {
            // All sound effects share the bundle sound/se whatever the ids; only the asset name
            // varies, for example ["5"] gives se_005.
            return "sound/se";
        };
        AudioManager.I.seAssetLoader.AssetNameDelegate = (ids) => {
            return string.Format("se_{0:D3}", int.Parse(ids[0]));
        };

        //パッケージ作成時には入れる。差分更新時には不要
        MasterEx.StoryImpl.I.AssetBundleNameDelegate = (ids) => {
            // Story and scenario assets both resolve to the single bundle name data; only their
            // asset names differ.
            return "data";
        };
        MasterEx.StoryImpl.I.AssetNameDelegate = (ids) => {
            return string.Format("story_{0:D2}_{1:D3}", int.Parse(ids[0]), int.Parse(ids[1]));
        };

        //ScenarioAssetLoader
        MasterEx.ScenarioImpl.I.AssetBundleNameDelegate = (ids) => {
            return "data";
        };
        MasterEx.ScenarioImpl.I.AssetNameDelegate = (ids) => {
            // Needs three numeric ids: ["1","2","3"] gives scenario_01_02_003.
            return string.Format("scenario_{0:D2}_{1:D2}_{2:D3}", int.Parse(ids[0]), int.Parse(ids[1]), int.Parse(ids[2]));
        };
    }
}
