/*
 * Drives the options screen. Slider and language-button listeners write straight into
 * UserData.global and the audio players, so each change takes effect at once. Nothing is written
 * to storage until the back button saves the global data and the Cognito data and unloads the
 * scene. Initialize wires every control by GameObject name and snapshots the current settings into
 * the shared OptionModel.keep. The reset dialog refills that snapshot with defaults and pushes it
 * through the model and view. The restore flow shows loadingBackground until the user dismisses
 * the result dialog, and an unload handler redraws Home in the chosen main language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalbeTia;
using CalbeTia.Input;
using CalbeTia.Social;
using CalbeTia.UI;
using UnityEngine.SceneManagement;
using CalbeTia.NovelEngine;
using SceneManager = CalbeTia.SceneManager;

public class OptionController : ControllerBase<OptionModel, OptionView> {
    GameObject loadingBackground;
    public OptionController ()
	{
        // Keys are GameObject names that Initialize looks up with Find, so each key must match a
        // button in the scene; both groups map the same three languages.
        mainButtons = new Dictionary<string, SystemLanguage>
        {
            { "MainLangJpnButton", SystemLanguage.Japanese },
            { "MainLangEngButton", SystemLanguage.English },
            { "MainLangSpaButton", SystemLanguage.Spanish }
        };
        subButtons = new Dictionary<string, SystemLanguage>
        {
            { "SubLangJpnButton", SystemLanguage.Japanese },
            { "SubLangEngButton", SystemLanguage.English },
            { "SubLangSpaButton", SystemLanguage.Spanish }
        };
    }

    /// <summary>メイン言語用のボタンリスト</summary>
    Dictionary<string, SystemLanguage> mainButtons;
    /// <summary>副言語用のボタンリスト</summary>
    Dictionary<string, SystemLanguage> subButtons;

    /// <summary>
    /// Registers every listener and takes the OptionModel.keep snapshot from the values current
    /// when the screen opens.
    /// </summary>
    public override void Initialize()
    {
        // Sorting order 100 puts this canvas above canvases with a lower order, which matters when
        // the screen is opened over another scene.
        Find("MainCanvas").GetComponent<Canvas>().sortingOrder = 100;
        loadingBackground = Find("LoadingBackground");
        loadingBackground.SetActive(false);
        // OnAdditiveClose removes itself when it runs, so it fires at most once per registration.
        this.unloadHandler += OnAdditiveClose;

        // Each slider value is applied live, so a drag changes volume or text speed in memory at
        // every step, while saving waits for the back button.
        Find("BGMSlider").GetComponent<Slider>().onValueChanged.AddListener(OnBGMSliderChange);
        Find("SESlider").GetComponent<Slider>().onValueChanged.AddListener(OnSESliderChange);
        Find("TextSpeedSlider").GetComponent<Slider>().onValueChanged.AddListener(OnTextSpeedSliderChange);

        // Passing the language as a delegate parameter gives each click listener its own copy of
        // the value it was registered with.
        Action<Button, SystemLanguage> setEventMainButton
            = delegate (Button button, SystemLanguage language)
            {
                button.onClick.AddListener(
                    delegate { OnMainButtonClick(language); }
                );
            };
        Action<Button, SystemLanguage> setEventSubButton
            = delegate (Button btn, SystemLanguage lang)
            {
                btn.onClick.AddListener(
                    delegate { OnSubButtonClick(lang); }
                );
            };
        // GetComponent on an object without a Button gives null and the AddListener call would
        // then fail, so every dictionary key needs a Button.
        foreach (var item in mainButtons)
        {
            var button = Find(item.Key).GetComponent<Button>();
            setEventMainButton(button, item.Value);
        }
        foreach (var item in subButtons)
        {
            var button = Find(item.Key).GetComponent<Button>();
            setEventSubButton(button, item.Value);
        }

        // キャラクタ初期化
        Find("InitializeButton").GetComponent<Button>()
            .onClick.AddListener(OnClickInitializeButton);

        // ユーザー名変更
        Find("UserNameChgButton").GetComponent<Button>()
            .onClick.AddListener(OnUserNameChgButton);

        // 購入を復元
        Find("RestoreButton").GetComponent<Button>()
            .onClick.AddListener(OnRestoreButtonClick);

        // もどるボタン
        Find("BackButton").GetComponent<Button>()
            .onClick.AddListener(OnClickBackButton);

        // 初期状態を保存しておく。
        OptionModel.keep.bgmVolume = UserData.global.bgmVolume;
        OptionModel.keep.seVolume = UserData.global.seVolume;
        // Text speed is held as an int here, matching the whole number the slider handler stores.
        OptionModel.keep.textSpeed = (int)UserData.global.textSpeed;
        OptionModel.keep.mainLang = UserData.global.mainLanguage;
        OptionModel.keep.subLang = UserData.global.subLanguage;
    }

    /// <summary>
    /// BGM音量を変更したときのイベント
    /// </summary>
    /// <param name="value"></param>
    void OnBGMSliderChange(float value)
    {
        // Sets the playing BGM volume and the stored setting together, so the level heard is the
        // level kept.
        AudioManager.BGM.volume = value;
        UserData.global.bgmVolume = value;
    }

    /// <summary>
    /// 効果音量を変更したときのイベント
    /// </summary>
    /// <param name="value"></param>
    void OnSESliderChange(float value)
    {
        AudioManager.SE.volume = value;
        UserData.global.seVolume = value;
    }

    void OnTextSpeedSliderChange(float value)
    {
        // The cast truncates, so a slider value of 2.7 is stored as 2.
        UserData.global.textSpeed = (int)value;
    }

    void OnMainButtonClick(SystemLanguage mainLang)
    {
        // Group number 1 addresses the main-language buttons and 2 the sub-language ones, as the
        // two click handlers pass.
        view.ChangeButtonStatus(1, mainLang);
        UserData.global.mainLanguage = mainLang;

        // The main language also becomes the current display language and the view is rebuilt in
        // it at once; choosing a sub language changes neither.
        UserData.global.currentLanguage = mainLang;
        view.InitView(mainLang);
    }

    void OnSubButtonClick(SystemLanguage subLang)
    {
        view.ChangeButtonStatus(2, subLang);
        UserData.global.subLanguage = subLang;
    }

    /// <summary>
    /// プレイヤーキャラ初期化ボタンのイベント
    /// </summary>
    void OnClickInitializeButton()
    {
        // Both button delegates capture this dialog so each can close it; the first button only
        // closes, the second also resets.
        Dialog dialog = new Dialog();
        dialog.Show(
            Localization.GetText("0005-0001", UserData.global.mainLanguage),
            Localization.GetText("0000-0003", UserData.global.mainLanguage),
            new DialogButton[]
            {
                new DialogButton(
                    Localization.GetText("0000-0002", UserData.global.mainLanguage),
                    delegate {
                        dialog.Close();
                    }
                ),
                new DialogButton(
                    Localization.GetText("0000-0001", UserData.global.mainLanguage),
                    delegate {
                        dialog.Close();
                        // Resets to the UserData defaults and the platform language; the sub
                        // language is Japanese unless the main is Japanese, then English, so an
                        // English system gives English and Japanese.
                        OptionModel.keep.bgmVolume = UserData.BGM_VOLUME;
                        OptionModel.keep.seVolume = UserData.EFFECT_VOLUME;
                        OptionModel.keep.textSpeed = UserData.TEXT_SPEED;
                        OptionModel.keep.mainLang = CalbeTia.Application.systemLanguage;
                        OptionModel.keep.subLang = OptionModel.keep.mainLang == SystemLanguage.Japanese ?
                        SystemLanguage.English : SystemLanguage.Japanese;
                        // Model and view both read the refilled OptionModel.keep, and the model is
                        // set before the controls are redrawn from the same values.
                        model.setInitData(OptionModel.keep);
                        view.setInitialize(OptionModel.keep);
                    }
                )
            }
        );
    }

    /// <summary>
    /// ユーザーネーム変更ボタンのイベント
    /// </summary>
    void OnUserNameChgButton()
    {
        // fromScene is set before the load so the Name scene can see where it was opened from;
        // additive mode keeps this scene loaded beneath it.
        SceneManager.fromScene = "Option";
        SceneManager.LoadScene("Name", false, LoadSceneMode.Additive);
    }

    /// <summary>
    /// オプションシーンを終了する
    /// </summary>
    void OnClickBackButton()
    {

		// Writes the settings changed live by the listeners to storage, then the Cognito data,
		// before the scene is unloaded.
		UserDataManager.SaveGlobal (UserData.global);
        UserDataManager.SaveCognito();

        // ホームにもどる場合はここでBGMを再生する
        if (OptionModel.fromHome)
        {
            AudioManager.PlayBGM("12", true, 0f);
        }

        SceneManager.UnloadScene("Option", thisObjectDestroy:true);
    }

    // 追加シーンで開かれたとき
    void OnAdditiveClose(object sender, System.EventArgs e)
    {
        // When GetSceneMain gives null the redraw is skipped; otherwise Home's view is cast to
        // HomeView and rebuilt in the main language chosen here.
        SceneMain main = SceneManager.GetSceneMain("Home");
        if (main != null)
        {
            HomeView home_view = (HomeView)main.view;
            home_view.InitView(UserData.global.mainLanguage);
        }
        this.unloadHandler -= OnAdditiveClose; // 登録済みのメソッドを解除
    }

    /// <summary>
    /// 購入を復元ボタンを押したときの処理
    /// </summary>
    void OnRestoreButtonClick()
    {
        // Confirms first; only the second button shows the loading overlay and starts the restore,
        // with RestoreResultEvent as the callback.
        Dialog dialog = new Dialog();
        dialog.Show(
            Localization.GetText("0005-0002", UserData.global.mainLanguage),
            Localization.GetText("0000-0003", UserData.global.mainLanguage),
            new DialogButton[]
            {
                new DialogButton(
                    Localization.GetText("0000-0002", UserData.global.mainLanguage),
                    delegate
                    {
                        dialog.Close();
                    }
                ),
                new DialogButton(
                    Localization.GetText("0000-0001", UserData.global.mainLanguage),
                    delegate
                    {
                        dialog.Close();
                        loadingBackground.SetActive(true);
                        PurchaseManager.Instance.RestorePurchases(RestoreResultEvent);
                    }
                )
            }
        );
    }

    /// <summary>
    /// Picks the failure or success message from result, shows it in a one-button dialog and hands
    /// result back unchanged.
    /// </summary>
    bool RestoreResultEvent(bool result)
    {
        string message = string.Empty;
        if (!result)
        {
            message = Localization.GetText("0005-0003", UserData.global.mainLanguage);
        }
        else
        {
            message = Localization.GetText("0005-0004", UserData.global.mainLanguage);
        };
        Dialog dialog = new Dialog();
        dialog.Show(
            message,
            string.Empty,
            new DialogButton[]
            {
                new DialogButton(
                    Localization.GetText("0000-0008", UserData.global.mainLanguage),
                    delegate
                    {
                        dialog.Close();
                        // The overlay shown when the restore began stays up until the user
                        // dismisses this dialog.
                        loadingBackground.SetActive(false);
                    }
                )
            }
        );
        return result;
    }
}
